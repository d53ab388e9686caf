public class SoundListInGame : SoundList
{
	// Utilizar este metodo para crear la lista de sonidos
	// Los indices deben ser consecutivos y de 0 a numSounds-1
	protected override void InitSoundList()
	{
		AddSoundProp((int)Sound.MUSIC_CHIPTUNE_3_A , 		"M - Chiptune 3 - A", 				1	, false	,SndType.SND_MUSIC		,35	,29.5f	,5f		,100f	);	// 0
		AddSoundProp((int)Sound.MUSIC_CHIPTUNE_3_B		, 	"M - Chiptune 3 - B1", 				1	, false	,SndType.SND_MUSIC		,35	,21.5f	,5f		,100f	);	// 1
		AddSoundProp((int)Sound.MUSIC_CHIPTUNE_3_C		,	"M - Chiptune 3 - C1", 				1	, false	,SndType.SND_MUSIC		,35	,10.75f	,5f		,100f	);	// 2
		AddSoundProp((int)Sound.MUSIC_CHIPTUNE_3_D		, 	"M - Chiptune 3 - D", 				1	, false	,SndType.SND_MUSIC		,35	,29.5f	,5f		,100f	);	// 3
		AddSoundProp((int)Sound.MUSIC_CHIPTUNE_4_A		, 	"M - Chiptune 4 - A", 				1	, false	,SndType.SND_MUSIC		,35	,29.5f	,5f		,100f	);	// 4
		AddSoundProp((int)Sound.MUSIC_CHIPTUNE_4_B		, 	"M - Chiptune 4 - B", 				1	, false	,SndType.SND_MUSIC		,35	,21.5f	,5f		,100f	);	// 5
		AddSoundProp((int)Sound.MUSIC_CHIPTUNE_4_C1		, 	"M - Chiptune 4 - C1", 				1	, false	,SndType.SND_MUSIC		,35	,10.75f	,5f		,100f	);	// 6
		AddSoundProp((int)Sound.MUSIC_CHIPTUNE_4_C2		, 	"M - Chiptune 4 - C2", 				1	, false	,SndType.SND_MUSIC		,35	,10.75f	,5f		,100f	);	// 7
		AddSoundProp((int)Sound.MUSIC_CHIPTUNE_4_D1		, 	"M - Chiptune 4 - D1", 				1	, false	,SndType.SND_MUSIC		,35	,29.5f	,5f		,100f	);	// 8
		AddSoundProp((int)Sound.MUSIC_CHIPTUNE_4_D2		, 	"M - Chiptune 4 - D2", 				1	, false	,SndType.SND_MUSIC		,35	,29.5f	,5f		,100f	);	// 9
		AddSoundProp((int)Sound.MUSIC_PAUSE				, 	"M - Chiptune Pause", 				1	, true	,SndType.SND_MUSIC		,35	,0		,5f		,100f	);	//10
		AddSoundProp((int)Sound.MUSIC_ENDGAME			, 	"M - Chiptune Endgame", 			1	, false	,SndType.SND_MUSIC		,35	,0		,5f		,100f	);	//11
		
		AddSoundProp((int)Sound.GUI_CLICK				,	"Click", 							1	, false	,SndType.SND_GUI		,100,0		,5f		,100f	);	//12
		AddSoundProp((int)Sound.GUI_PURCHASE			,	"Purchase", 						1	, false	,SndType.SND_GUI		,100,0		,5f		,100f	);	//13
		
		AddSoundProp((int)Sound.ACTION_SLIDING_LOOP		,	"Action_SlidingLoop", 				1 	, true	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 14
		AddSoundProp((int)Sound.ACTION_JUMP				,	"Action_Jump", 						1	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 15
		AddSoundProp((int)Sound.ACTION_DOUBLEJUMP		,	"Action_DoubleJump", 				1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 16
		AddSoundProp((int)Sound.ACTION_BRAKE			,	"Action_Brake", 					1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 17
		AddSoundProp((int)Sound.ACTION_ACCELERATE		,	"Action_Accelerate",				1 	, false	,SndType.SND_FX_OFTEN	,25	,0		,5f		,100f	);	// 18
        AddSoundProp((int)Sound.ACTION_SLIDING_SPRINT_LOOP, "Action_SlidingSprintLoop", 1, true, SndType.SND_FX_OFTEN, 50, 0, 5f, 100f);	// 19
		AddSoundProp((int)Sound.ACTION_OBSTACLE_BOUNCE	,	"Action_Obstacle bounce", 			1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 20
		AddSoundProp((int)Sound.ACTION_TRIP_START		,	"Action_TripStart", 				1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 21
		AddSoundProp((int)Sound.ACTION_LAND_HARDEST		,	"Action_LandHardest", 				1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 22
		AddSoundProp((int)Sound.ACTION_SIDE_IMPACT		,	"Action_SideImpact", 				1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 23
		AddSoundProp((int)Sound.ACTION_SMACK1			,	"Action_Smack1",			 		1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 24
		AddSoundProp((int)Sound.ACTION_SMACK2			, 	"Action_Smack2", 					1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 25
		AddSoundProp((int)Sound.ACTION_LAND_EASY		,	"Action_LandEasy",					1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 26
		AddSoundProp((int)Sound.ACTION_LAND_HARD		,	"Action_LandHard",					1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 27
		AddSoundProp((int)Sound.ACTION_DIVE				,	"Action_Dive",						1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 28
		AddSoundProp((int)Sound.ACTION_RAIL_JUMP		,	"Action_RailJump",					1 	, true	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 29

		AddSoundProp((int)Sound.BONUS_SKULLY			,	"Bonuses_Skully", 					1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 30
		AddSoundProp((int)Sound.BONUS_TREASURE			,	"Bonuses_Treasure", 				1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 31
		AddSoundProp((int)Sound.BONUS_BUCKS				,	"Bonuses_Buck", 					1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 32
		AddSoundProp((int)Sound.BONUS_LIFE				,	"Bonuses_Life", 					1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 33
		AddSoundProp((int)Sound.BONUS_MYSTERYBOX		,	"Bonuses_MysteryBox", 				1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 34
		AddSoundProp((int)Sound.BONUS_INVENCIBILITY		,	"Bonuses_Shield",		 			1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 35
		AddSoundProp((int)Sound.BONUS_SUPERSPEED		,	"Bonuses_AdrenalineUP", 			1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 36
		AddSoundProp((int)Sound.BONUS_SUPERSPEED_END	,	"Bonuses_AdrenalineDOWN", 			1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 37

		AddSoundProp((int)Sound.GAME_NEAR_MISS			,	"Event_NearMiss", 					1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 38
		AddSoundProp((int)Sound.ADRENALINE				,	"Event_AdrenalineBonus", 			1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 39
		AddSoundProp((int)Sound.DISMEMBER				,	"Dismember", 						1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 40
		AddSoundProp((int)Sound.IMPACT_BLUNT			,	"Impact_Blunt", 					1 	, false	,SndType.SND_FX			,100,0		,50f	,150f	);	// 41
		AddSoundProp((int)Sound.IMPALE					,	"Impale", 							1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 42
		AddSoundProp((int)Sound.EXPLODE					,	"Explode", 							1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 43
		
		AddSoundProp((int)Sound.GAME_RAIL_CONTROL		,	string.Empty,					 	1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 44
		AddSoundProp((int)Sound.GAME_RAIL_CONTROL_LOOP	,	string.Empty,		 				1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 45
		
		AddSoundProp((int)Sound.GAME_FALL_INTO_ABYSS	,	"FallIntoAbyss", 					1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 46
		
		AddSoundProp((int)Sound.RIDE_PICKUP				,	"JetpackPickup", 					1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 47
		AddSoundProp((int)Sound.RIDE_FLY				,	"JetpackLoop", 						1 	, true	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 48
		AddSoundProp((int)Sound.RIDE_NO_FUEL			,	"JetpackNoFuel", 					1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 49

		AddSoundProp((int)Sound.RIDE_SNOWMOBILE_START	,	"SnowmobileStart", 					1 	, false	,SndType.SND_FX			,75	,0		,5f		,100f	);	// 50
		AddSoundProp((int)Sound.RIDE_SNOWMOBILE_LOOP	,	"SnowmobileLoop", 					1 	, true	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 51
		AddSoundProp((int)Sound.RIDE_SNOWMOBILE_IMPACT	,	"SnowmobileImpact", 				1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 52
		
		AddSoundProp((int)Sound.RIDE_SNOWBALL_PICKUP	,	"SnowballPickup", 					1 	, false	,SndType.SND_FX			,50	,0		,5f		,100f	);	// 53
		AddSoundProp((int)Sound.RIDE_SNOWBALL_LOOP		,	"SnowballRoll", 					1 	, true	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 54
		
		AddSoundProp((int)Sound.RIDE_BIRD_PICKUP		,	"BirdPickup", 						1 	, false	,SndType.SND_FX			,50	,0		,5f		,100f	);	// 55
		AddSoundProp((int)Sound.RIDE_BIRD_LOOP			,	"BirdAirtime", 						1 	, true	,SndType.SND_FX			,30	,0		,5f		,100f	);	// 56
		AddSoundProp((int)Sound.RIDE_BIRD_FLAP			,	"BirdFlap", 						1 	, false	,SndType.SND_FX_OFTEN	,75	,0		,5f		,100f	);	// 57
		AddSoundPropLazy((int)Sound.RIDE_BIRD_SQUAWK	,	"BirdSquawk_Eagle", 				0 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 58
		AddSoundPropLazy((int)Sound.RIDE_BIRD_SQUAWK_DINO,	"BirdSquawk_Dino", 					0 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 59

		AddSoundProp((int)Sound.WEATHER_WARNING			,	"WeatherWarning", 					1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 60
		
		AddSoundProp((int)Sound.METEOR_SPAWN			,	"MeteorSpawn"					 	, 0	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 61
		AddSoundProp((int)Sound.METEOR_EXPLOSION_1		,	"MeteorExplosion1"				 	, 0	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 62
		AddSoundProp((int)Sound.METEOR_EXPLOSION_2		,	"MeteorExplosion2"				 	, 0	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 63
		AddSoundProp((int)Sound.METEOR_EXPLOSION_3		,	"MeteorExplosion3"				 	, 0	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 64
		AddSoundProp((int)Sound.METEOR_IMPACT			,	"MeteorImpact"						, 0	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 65

		AddSoundProp((int)Sound.FX_LIGTHNING_START		,	"LightningStart"				 	, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 66
		AddSoundProp((int)Sound.FX_LIGTHNING_LOOP		,	"LightningLoop"						, 1	, true	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 67
		AddSoundProp((int)Sound.FX_LIGTHNING_BACKGROUND	,	"LightningBackground"				, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 68
		AddSoundProp((int)Sound.FX_BLIZZARD				,	"BlizzardLoop"				 		, 1	, true	,SndType.SND_FX_OFTEN	,75	,0		,5f		,100f	);	// 69

		AddSoundProp((int)Sound.FX_LUCKOUT				,	"LuckyBreak"						, 1	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 70
		AddSoundProp((int)Sound.FX_MISSION_COMPLETED	,	"MissionComplete"					, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 71
		AddSoundProp((int)Sound.FX_RESURRECT			,	"ResurrectUse"					 	, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 72
		AddSoundProp((int)Sound.FX_INVENCIBILITY		,	"ShieldUse"							, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 73
		AddSoundProp((int)Sound.FX_SAFETY_SPRING		,	"SafetySpringUse"					, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 74
		AddSoundProp((int)Sound.FX_RESPAWN				,	"Respawn"					 		, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 75
		
		AddSoundProp((int)Sound.PORTAL_START			,	"Portal_Start"						, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 76
		AddSoundProp((int)Sound.PORTAL_END				,	"Portal_End"						, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 77
		
		AddSoundProp((int)Sound.ESKIMO_IDLE_1			,	"Eskimo_Idle1"						,-1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 78
		AddSoundProp((int)Sound.ESKIMO_IDLE_2			,	"Eskimo_Idle2"						,-1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 79
		AddSoundProp((int)Sound.ESKIMO_IDLE_3			,	"Eskimo_Idle3"						,-1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 80
		AddSoundProp((int)Sound.ESKIMO_SPEARTOSS		,	"Eskimo_SpearToss"					, 1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 81
		AddSoundProp((int)Sound.ESKIMO_DIE_1			,	"Eskimo_Die1"						, 0 ,false	,SndType.SND_FX			,100,0		,100		,200	);	// 82
		AddSoundProp((int)Sound.ESKIMO_DIE_2			,	"Eskimo_Die2"						, 0 ,false	,SndType.SND_FX			,100,0		,100		,200	);	// 83
		AddSoundProp((int)Sound.PENGUIN_IDLE_1			,	"Penguin_Idle1"						,-1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 84
		AddSoundProp((int)Sound.PENGUIN_IDLE_2			,	"Penguin_Idle2"						,-1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 85
		AddSoundProp((int)Sound.PENGUIN_FOLLOW			,	"Penguin_Follow"					,-1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 86
		AddSoundProp((int)Sound.PENGUIN_DIE				,	"Penguin_Die"						,-1 ,false	,SndType.SND_FX			,100,0		,100		,200	);	// 87
		AddSoundProp((int)Sound.REAPER_CLOSE			,	"ReaperClose"						, 1 ,true	,SndType.SND_FX_OFTEN	,100,0		,5f			,100	);	// 88
		AddSoundProp((int)Sound.REAPER_SWING			,	"ReaperSwing"						, 1 ,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 89
        AddSoundProp((int)Sound.FLESH_CHUNK				,   "FleshChunk"                        , 0 ,false  ,SndType.SND_FX_OFTEN   ,100,0      ,5f         ,100    );  // 90
        AddSoundProp((int)Sound.BLOOD_SPURR             ,   "BloodSpurr"                        , 0 ,false  ,SndType.SND_FX_OFTEN   ,100,0      ,5f         ,100    );  // 91
		AddSoundProp((int)Sound.BOMB_TICK				,	"BombTic"							, 1	,false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100	);	// 92
		AddSoundProp((int)Sound.BOMB_TOO_LATE			,	"Bomb_TooLate"						, 1	,false	,SndType.SND_FX			,100,0		,5f		,100	);	// 93
		
		AddSoundProp((int)Sound.WARP_START				,	"Warp_Start"						, 1 ,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 94
		AddSoundProp((int)Sound.WARP_END				,	"Warp_End"							, 1 ,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 95
		AddSoundProp((int)Sound.WARP_LOOP				,	"Warp_Loop"							, 1 ,true	,SndType.SND_FX_OFTEN	,100,0		,2000	,2000	);	// 96
		
		AddSoundProp((int)Sound.TREE_DESTROYED			,	"TreeDestroyed"						, 0 ,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 97
		AddSoundProp((int)Sound.THROWING_TRAP_DEATH		,	"TrapDestroyed"						, 0 ,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 98
		AddSoundProp((int)Sound.SPIKER_ACTIVATED		,	"SpikerActivated"					,-1	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 99
		AddSoundProp((int)Sound.BEAR_TRAP_ACTIVATED		,	"BearTrapActivated"					,-1	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 100
		AddSoundProp((int)Sound.MAT_ACTIVATED			,	"ImpalerMatActivated"				,-1	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 101
        AddSoundProp((int)Sound.THROWING_TRAP_SHOOT     ,   "SliceTosserShoot"                  ,-1 ,false  ,SndType.SND_FX         ,100,0      ,100        ,300    );  // 102
		AddSoundProp((int)Sound.GUILLOTINE_LAND			,	"Guillotine_HitGround"				,-1	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 103
		AddSoundProp((int)Sound.TRAP_RELOAD				,	"TrapRearm"							,-1	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 104
		AddSoundProp((int)Sound.MAT_RELOAD				,	"ImpalerMatRearm"					,-1	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 105
		AddSoundProp((int)Sound.SAW						,	"SawLoop"							,-1	,true	,SndType.SND_FX_OFTEN	,100,0		,5f			,100	);	// 106
		AddSoundProp((int)Sound.ACID_POOL				,	"AcidLoop"							,-1	,true	,SndType.SND_FX			,75	,0		,50			,300	);	// 107
		AddSoundProp((int)Sound.LAVA					,	"LavaLoop"							,-1	,true	,SndType.SND_FX			,75	,0		,50			,300	);	// 108
		AddSoundProp((int)Sound.LASER_SKULL				,	"LaserSkullLoop"					,-1	,true	,SndType.SND_FX			,50	,0		,100		,200	);	// 109
		AddSoundProp((int)Sound.GRINDER					,	"GrinderLoop"						,-1	,true	,SndType.SND_FX			,100,0		,5f			,100	);	// 110
		AddSoundProp((int)Sound.WRECKINGBALL			,	"WreckballLoop"						,-1	,true	,SndType.SND_FX			,100,0		,5f			,100	);	// 111

		AddSoundProp((int)Sound.POPUP_IN				,	"PopUp-in"							, 1	,false	,SndType.SND_GUI		,100,0		,5f			,100	);	// 112
		AddSoundProp((int)Sound.POPUP_OUT				,	"PopUp-Out"							, 1	,false	,SndType.SND_GUI		,100,0		,5f			,100	);	// 113
		AddSoundProp((int)Sound.NEW_HIGHSCORE			,	"NewHighscore"						, 1 	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 114
		
		AddSoundProp((int)Sound.BONUS_POINTS			,	"BonusPoints"						, 1 ,false	,SndType.SND_FX_OFTEN	,100,0		,5f			,100	);	// 115
		AddSoundPropLazy((int)Sound.ALIEN_OUCH1			,	"Alien_Ouch1"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//116
		AddSoundPropLazy((int)Sound.ALIEN_OUCH2			,	"Alien_Ouch2"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//117
		AddSoundPropLazy((int)Sound.ALIEN_OUCH3			,	"Alien_Ouch3"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//118
		AddSoundPropLazy((int)Sound.ALIEN_YAHOO1		,	"Alien_Yahoo1"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//119
		AddSoundPropLazy((int)Sound.ALIEN_INTROYELL		,	"Alien_IntroYell"						, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//120
		AddSoundPropLazy((int)Sound.FRED_OUCH1			,	"Fred_Ouch1"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//121
		AddSoundPropLazy((int)Sound.FRED_OUCH2			,	"Fred_Ouch2"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//122
		AddSoundPropLazy((int)Sound.FRED_EXCITED1		,	"Fred_Excited1"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//123
		AddSoundPropLazy((int)Sound.FRED_EXCITED2		,	"Fred_Excited2"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//124
		AddSoundPropLazy((int)Sound.FRED_INTROYELL		,	"Fred_IntroYell"						, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//125
		AddSoundPropLazy((int)Sound.FRIDA_OUCH1			,	"Frida_Ouch1"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//126
		AddSoundPropLazy((int)Sound.FRIDA_OUCH2			,	"Frida_Ouch2"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//127
		AddSoundPropLazy((int)Sound.FRIDA_OUCH3			,	"Frida_Ouch3"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//128
		AddSoundPropLazy((int)Sound.FRIDA_YAHOO1		,	"Frida_Yahoo2"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//129
		AddSoundPropLazy((int)Sound.FRIDA_YAHOO2		,	"Frida_Yahoo1"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//130
		AddSoundPropLazy((int)Sound.FRIDA_INTROYELL		,	"Frida_IntroYell"						, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//131
		AddSoundPropLazy((int)Sound.YETI_OUCH1			,	"Yeti_Ouch1"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//132
		AddSoundPropLazy((int)Sound.YETI_OUCH2			,	"Yeti_Ouch2"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//133
		AddSoundPropLazy((int)Sound.YETI_OUCH3			,	"Yeti_Ouch3"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//134
		AddSoundPropLazy((int)Sound.YETI_EXCITED1		,	"Yeti_Excited1"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//135
		AddSoundPropLazy((int)Sound.YETI_INTROYELL		,	"Yeti_IntroYell"						, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//136
		AddSoundPropLazy((int)Sound.DUDE_OUCH1			,	"Dude_Ouch1"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//137
		AddSoundPropLazy((int)Sound.DUDE_OUCH2			,	"Dude_Ouch2"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//138
		AddSoundPropLazy((int)Sound.DUDE_OUCH3			,	"Dude_Ouch3"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//139
		AddSoundPropLazy((int)Sound.DUDE_EXCITED1		,	"Dude_Excited1"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//140
		AddSoundPropLazy((int)Sound.DUDE_INTROYELL		,	"Dude_IntroYell"						, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//141
		
		AddSoundProp((int)Sound.GUI_FTUX_ARROWS			,	"SlideLeft"	 	 						, 1 ,false	,SndType.SND_GUI	,100,0		,5f		,100	);	// 142
		AddSoundProp((int)Sound.GUI_FTUX_MISSIONDONE	,	"Mission-StarAssigned"	 	 				, 1 ,false	,SndType.SND_GUI	,100,0		,5f		,100	);	// 143

		AddSoundProp((int)Sound.GUI_LEVEL_UP,   "LevelUp", 1, false, SndType.SND_GUI, 100, 0, 5f, 100);	//144
	}
}
