/// <summary>
/// Fills the inherited sound table for gameplay by registering the in-game sound ids in position
/// order, each with a clip name and fixed argument values. Most entries go through AddSoundProp;
/// the bird squawks and avatar voices use AddSoundPropLazy. Entries fall into groups: music
/// segments, GUI sounds, player actions, pickups, deaths, vehicles, weather, enemies, traps and
/// character voices. Each group tends to share a SndType and a pattern of numeric arguments, so a
/// new entry is easiest to set up by copying a neighbour from its group.
/// </summary>
public class SoundListInGame : SoundList
{
	// Utilizar este metodo para crear la lista de sonidos
	// Los indices deben ser consecutivos y de 0 a numSounds-1
	protected override void InitSoundList()
	{
		// All the music segments pass SndType.SND_MUSIC and 35 as the sixth argument. The seventh
		// differs by segment: 29.5 for the A and D parts, 21.5 for B and 10.75 for the C parts.
		// The pause and endgame tracks pass 0.
		AddSoundProp((int)SndIdInGame.SND_MUSIC_NORMAL_INTRO_A , 		"M - Chiptune 3 - A", 				1	, false	,SndType.SND_MUSIC		,35	,29.5f	,5f		,100f	);	// 0
		AddSoundProp((int)SndIdInGame.SND_MUSIC_NORMAL_B1		, 	"M - Chiptune 3 - B1", 				1	, false	,SndType.SND_MUSIC		,35	,21.5f	,5f		,100f	);	// 1
		AddSoundProp((int)SndIdInGame.SND_MUSIC_NORMAL_C1		,	"M - Chiptune 3 - C1", 				1	, false	,SndType.SND_MUSIC		,35	,10.75f	,5f		,100f	);	// 2
		AddSoundProp((int)SndIdInGame.SND_MUSIC_NORMAL_D		, 	"M - Chiptune 3 - D", 				1	, false	,SndType.SND_MUSIC		,35	,29.5f	,5f		,100f	);	// 3
		// The hell set repeats the normal set's argument pattern entry for entry, except that C
		// and D are split into two variants each, and both variants share the same values.
		AddSoundProp((int)SndIdInGame.SND_MUSIC_HELL_INTRO_A		, 	"M - Chiptune 4 - A", 				1	, false	,SndType.SND_MUSIC		,35	,29.5f	,5f		,100f	);	// 4
		AddSoundProp((int)SndIdInGame.SND_MUSIC_HELL_B		, 	"M - Chiptune 4 - B", 				1	, false	,SndType.SND_MUSIC		,35	,21.5f	,5f		,100f	);	// 5
		AddSoundProp((int)SndIdInGame.SND_MUSIC_HELL_C1		, 	"M - Chiptune 4 - C1", 				1	, false	,SndType.SND_MUSIC		,35	,10.75f	,5f		,100f	);	// 6
		AddSoundProp((int)SndIdInGame.SND_MUSIC_HELL_C2		, 	"M - Chiptune 4 - C2", 				1	, false	,SndType.SND_MUSIC		,35	,10.75f	,5f		,100f	);	// 7
		AddSoundProp((int)SndIdInGame.SND_MUSIC_HELL_D1		, 	"M - Chiptune 4 - D1", 				1	, false	,SndType.SND_MUSIC		,35	,29.5f	,5f		,100f	);	// 8
		AddSoundProp((int)SndIdInGame.SND_MUSIC_HELL_D2		, 	"M - Chiptune 4 - D2", 				1	, false	,SndType.SND_MUSIC		,35	,29.5f	,5f		,100f	);	// 9
		// Pause music is the only music entry that passes true as the fourth argument, the same
		// value the loop-named sounds further down use.
		AddSoundProp((int)SndIdInGame.SND_MUSIC_PAUSE				, 	"M - Chiptune Pause", 				1	, true	,SndType.SND_MUSIC		,35	,0		,5f		,100f	);	//10
		AddSoundProp((int)SndIdInGame.SND_MUSIC_ENDGAME			, 	"M - Chiptune Endgame", 			1	, false	,SndType.SND_MUSIC		,35	,0		,5f		,100f	);	//11
		
		// These GUI entries reuse the clip names "Click" and "Purchase", which SoundListMenu
		// registers under its own ids.
		AddSoundProp((int)SndIdInGame.SND_CLICK				,	"Click", 							1	, false	,SndType.SND_GUI		,100,0		,5f		,100f	);	//12
		AddSoundProp((int)SndIdInGame.SND_PURCHASE			,	"Purchase", 						1	, false	,SndType.SND_GUI		,100,0		,5f		,100f	);	//13
		
		// Player action sounds use SND_FX_OFTEN. The sliding, sprint-loop and rail-jump entries
		// pass true as the fourth argument. Accelerate is the only one here given 25 as the sixth
		// argument rather than 50 or 100.
		AddSoundProp((int)SndIdInGame.SND_SLIDING		,	"Action_SlidingLoop", 				1 	, true	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 14
		AddSoundProp((int)SndIdInGame.SND_JUMP				,	"Action_Jump", 						1	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 15
		AddSoundProp((int)SndIdInGame.SND_DOUBLE_JUMP		,	"Action_DoubleJump", 				1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 16
		AddSoundProp((int)SndIdInGame.SND_BRAKE			,	"Action_Brake", 					1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 17
		AddSoundProp((int)SndIdInGame.SND_ACCELERATE		,	"Action_Accelerate",				1 	, false	,SndType.SND_FX_OFTEN	,25	,0		,5f		,100f	);	// 18
        AddSoundProp((int)SndIdInGame.SND_SPRINTING_LOOP, "Action_SlidingSprintLoop", 1, true, SndType.SND_FX_OFTEN, 50, 0, 5f, 100f);	// 19
		AddSoundProp((int)SndIdInGame.SND_HIT_WALL	,	"Action_Obstacle bounce", 			1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 20
		AddSoundProp((int)SndIdInGame.SND_HIT_WALL_TRIP		,	"Action_TripStart", 				1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 21
		AddSoundProp((int)SndIdInGame.SND_HIT_WALL_LAND		,	"Action_LandHardest", 				1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 22
		AddSoundProp((int)SndIdInGame.SND_SIDE_IMPACT		,	"Action_SideImpact", 				1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 23
		AddSoundProp((int)SndIdInGame.SND_SMACK_1			,	"Action_Smack1",			 		1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 24
		AddSoundProp((int)SndIdInGame.SND_SMACK_2			, 	"Action_Smack2", 					1 	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 25
		AddSoundProp((int)SndIdInGame.SND_LAND_EASY		,	"Action_LandEasy",					1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 26
		AddSoundProp((int)SndIdInGame.SND_LAND_HARD		,	"Action_LandHard",					1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 27
		// SND_STOMP loads the clip named "Action_Dive", so the asset name does not follow the id
		// name; search by the clip string when replacing it.
		AddSoundProp((int)SndIdInGame.SND_STOMP				,	"Action_Dive",						1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 28
		AddSoundProp((int)SndIdInGame.SND_RAIL_JUMP		,	"Action_RailJump",					1 	, true	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 29

		// Pickup types are mixed. Skully and the adrenaline up and down sounds use SND_FX_OFTEN,
		// while treasure, buck, life, mystery box and shield use SND_FX.
		AddSoundProp((int)SndIdInGame.SND_PICKUP_SKULLY			,	"Bonuses_Skully", 					1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 30
		AddSoundProp((int)SndIdInGame.SND_PICKUP_TREASURE			,	"Bonuses_Treasure", 				1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 31
		AddSoundProp((int)SndIdInGame.SND_PICKUP_BUCK				,	"Bonuses_Buck", 					1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 32
		AddSoundProp((int)SndIdInGame.SND_PICKUP_LIFE				,	"Bonuses_Life", 					1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 33
		AddSoundProp((int)SndIdInGame.SND_PICKUP_MYSTERY_BOX		,	"Bonuses_MysteryBox", 				1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 34
		AddSoundProp((int)SndIdInGame.SND_PICKUP_SHIELD		,	"Bonuses_Shield",		 			1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 35
		AddSoundProp((int)SndIdInGame.SND_ADRENALINE_UP		,	"Bonuses_AdrenalineUP", 			1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 36
		AddSoundProp((int)SndIdInGame.SND_ADRENALINE_DOWN	,	"Bonuses_AdrenalineDOWN", 			1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 37

		// Event and death sounds pass 5 and 100 as the last two arguments, except blunt impact,
		// which passes 50 and 150.
		AddSoundProp((int)SndIdInGame.SND_ADRENALINE_NEAR_MISS			,	"Event_NearMiss", 					1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 38
		AddSoundProp((int)SndIdInGame.SND_ADRENALINE_BONUS				,	"Event_AdrenalineBonus", 			1 	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 39
		AddSoundProp((int)SndIdInGame.SND_DEAD_CUT				,	"Dismember", 						1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 40
		AddSoundProp((int)SndIdInGame.SND_DEAD_BLUNT_IMPACT			,	"Impact_Blunt", 					1 	, false	,SndType.SND_FX			,100,0		,50f	,150f	);	// 41
		AddSoundProp((int)SndIdInGame.SND_DEAD_IMPALE					,	"Impale", 							1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 42
		AddSoundProp((int)SndIdInGame.SND_DEAD_EXPLODE					,	"Explode", 							1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 43
		
		// The two rail-control entries pass string.Empty where the others pass a clip name. They
		// still occupy positions 44 and 45, which keeps the ids consecutive.
		AddSoundProp((int)SndIdInGame.SND_RAIL_CONTROL		,	string.Empty,					 	1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 44
		AddSoundProp((int)SndIdInGame.SND_RAIL_CONTROL_LOOP	,	string.Empty,		 				1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 45
		
		AddSoundProp((int)SndIdInGame.SND_DEAD_FALL_INTO_ABYSS	,	"FallIntoAbyss", 					1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 46
		
		// Vehicle entries pair an equip sound with a loop sound. Each loop passes true as the
		// fourth argument, and every loop except the bird's airtime uses SND_FX_OFTEN.
		AddSoundProp((int)SndIdInGame.SND_VEHICLE_JETPACK_EQUIP				,	"JetpackPickup", 					1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 47
		AddSoundProp((int)SndIdInGame.SND_VEHICLE_JETPACK_LOOP				,	"JetpackLoop", 						1 	, true	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 48
		AddSoundProp((int)SndIdInGame.SND_VEHICLE_JETPACK_NO_FUEL			,	"JetpackNoFuel", 					1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 49

		// The snowmobile entries vary the sixth argument: 75 for start, 50 for the loop and 100
		// for impact.
		AddSoundProp((int)SndIdInGame.SND_VEHICLE_SNOWMOBILE_EQUIP	,	"SnowmobileStart", 					1 	, false	,SndType.SND_FX			,75	,0		,5f		,100f	);	// 50
		AddSoundProp((int)SndIdInGame.SND_VEHICLE_SNOWMOBILE_LOOP	,	"SnowmobileLoop", 					1 	, true	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 51
		AddSoundProp((int)SndIdInGame.SND_VEHICLE_SNOWMOBILE_IMPACT	,	"SnowmobileImpact", 				1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 52
		
		AddSoundProp((int)SndIdInGame.SND_VEHICLE_SNOWBALL_EQUIP	,	"SnowballPickup", 					1 	, false	,SndType.SND_FX			,50	,0		,5f		,100f	);	// 53
		AddSoundProp((int)SndIdInGame.SND_VEHICLE_SNOWBALL_LOOP		,	"SnowballRoll", 					1 	, true	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 54
		
		// Bird airtime passes 30 as the sixth argument, lower than any other vehicle sound; the
		// flap uses 75.
		AddSoundProp((int)SndIdInGame.SND_VEHICLE_BIRD_EQUIP		,	"BirdPickup", 						1 	, false	,SndType.SND_FX			,50	,0		,5f		,100f	);	// 55
		AddSoundProp((int)SndIdInGame.SND_VEHICLE_BIRD_LOOP			,	"BirdAirtime", 						1 	, true	,SndType.SND_FX			,30	,0		,5f		,100f	);	// 56
		AddSoundProp((int)SndIdInGame.SND_VEHICLE_BIRD_FLAP			,	"BirdFlap", 						1 	, false	,SndType.SND_FX_OFTEN	,75	,0		,5f		,100f	);	// 57
		// The two squawks are the first entries registered with AddSoundPropLazy rather than
		// AddSoundProp, and they pass 0 as the third argument. The avatar voices further down also
		// use the lazy call.
		AddSoundPropLazy((int)SndIdInGame.SND_VEHICLE_BIRD_SQUAWK	,	"BirdSquawk_Eagle", 				0 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 58
		AddSoundPropLazy((int)SndIdInGame.SND_VEHICLE_BIRD_SQUAWK_DINO,	"BirdSquawk_Dino", 					0 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 59

		// The weather warning is a one-shot SND_FX entry with the common values, unlike the meteor
		// entries that follow.
		AddSoundProp((int)SndIdInGame.SND_WEATHER_START			,	"WeatherWarning", 					1 	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 60
		
		// The meteor entries all pass 0 as the third argument, 50 as the sixth and SND_FX_OFTEN.
		// The lightning and blizzard entries after them pass 1 as the third argument.
		AddSoundProp((int)SndIdInGame.SND_WEATHER_METEOR_SPAWN			,	"MeteorSpawn"					 	, 0	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 61
		AddSoundProp((int)SndIdInGame.SND_WEATHER_METEOR_EXPLOSION1		,	"MeteorExplosion1"				 	, 0	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 62
		AddSoundProp((int)SndIdInGame.SND_WEATHER_METEOR_EXPLOSION2		,	"MeteorExplosion2"				 	, 0	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 63
		AddSoundProp((int)SndIdInGame.SND_WEATHER_METEOR_EXPLOSION3		,	"MeteorExplosion3"				 	, 0	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 64
		AddSoundProp((int)SndIdInGame.SND_WEATHER_METEOR_IMPACT			,	"MeteorImpact"						, 0	, false	,SndType.SND_FX_OFTEN	,50	,0		,5f		,100f	);	// 65

		// Lightning loop and blizzard loop pass true as the fourth argument. Blizzard uses 75 as
		// the sixth argument, where the lightning entries use 100.
		AddSoundProp((int)SndIdInGame.SND_WEATHER_LIGHTNING_START		,	"LightningStart"				 	, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 66
		AddSoundProp((int)SndIdInGame.SND_WEATHER_LIGHTNING_LOOP		,	"LightningLoop"						, 1	, true	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 67
		AddSoundProp((int)SndIdInGame.SND_WEATHER_LIGHTNING_BACKGROUND	,	"LightningBackground"				, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 68
		AddSoundProp((int)SndIdInGame.SND_WEATHER_BLIZZARD_LOOP				,	"BlizzardLoop"				 		, 1	, true	,SndType.SND_FX_OFTEN	,75	,0		,5f		,100f	);	// 69

		// These power-up and event feedback sounds share the values 1, false, 100, 0, 5 and 100.
		// Among them, only lucky break uses SND_FX_OFTEN.
		AddSoundProp((int)SndIdInGame.SND_LUCKY_BREAK				,	"LuckyBreak"						, 1	, false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100f	);	// 70
		AddSoundProp((int)SndIdInGame.SND_MISSION_COMPLETE	,	"MissionComplete"					, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 71
		AddSoundProp((int)SndIdInGame.SND_RESURRECT_USE			,	"ResurrectUse"					 	, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 72
		AddSoundProp((int)SndIdInGame.SND_SHIELD_USE		,	"ShieldUse"							, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 73
		AddSoundProp((int)SndIdInGame.SND_SAFETY_SPRING_USE		,	"SafetySpringUse"					, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 74
		AddSoundProp((int)SndIdInGame.SND_RESPAWN				,	"Respawn"					 		, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 75
		
		AddSoundProp((int)SndIdInGame.SND_PORTAL_ENTER			,	"Portal_Start"						, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 76
		AddSoundProp((int)SndIdInGame.SND_PORTAL_EXIT				,	"Portal_End"						, 1	, false	,SndType.SND_FX			,100,0		,5f		,100f	);	// 77
		
		// Enemy voices switch the last two arguments to 100 and 200. For the third argument, the
		// idle, follow and penguin die entries pass -1, the eskimo deaths pass 0 and the spear
		// toss passes 1.
		AddSoundProp((int)SndIdInGame.SND_ESKIMO_IDLE1			,	"Eskimo_Idle1"						,-1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 78
		AddSoundProp((int)SndIdInGame.SND_ESKIMO_IDLE2			,	"Eskimo_Idle2"						,-1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 79
		AddSoundProp((int)SndIdInGame.SND_ESKIMO_IDLE3			,	"Eskimo_Idle3"						,-1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 80
		AddSoundProp((int)SndIdInGame.SND_ESKIMO_SPEAR_TOSS		,	"Eskimo_SpearToss"					, 1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 81
		// Among the eskimo and penguin entries, only the deaths use SND_FX; the rest use
		// SND_FX_OFTEN.
		AddSoundProp((int)SndIdInGame.SND_ESKIMO_DIE1			,	"Eskimo_Die1"						, 0 ,false	,SndType.SND_FX			,100,0		,100		,200	);	// 82
		AddSoundProp((int)SndIdInGame.SND_ESKIMO_DIE2			,	"Eskimo_Die2"						, 0 ,false	,SndType.SND_FX			,100,0		,100		,200	);	// 83
		AddSoundProp((int)SndIdInGame.SND_PENGUIN_IDLE1			,	"Penguin_Idle1"						,-1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 84
		AddSoundProp((int)SndIdInGame.SND_PENGUIN_IDLE2			,	"Penguin_Idle2"						,-1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 85
		AddSoundProp((int)SndIdInGame.SND_PENGUIN_FOLLOW			,	"Penguin_Follow"					,-1 ,false	,SndType.SND_FX_OFTEN	,100,0		,100		,200	);	// 86
		AddSoundProp((int)SndIdInGame.SND_PENGUIN_DIE				,	"Penguin_Die"						,-1 ,false	,SndType.SND_FX			,100,0		,100		,200	);	// 87
		// The reaper close entry passes true as the fourth argument and goes back to 5 and 100 for
		// the last two.
		AddSoundProp((int)SndIdInGame.SND_REAPER_CLOSE			,	"ReaperClose"						, 1 ,true	,SndType.SND_FX_OFTEN	,100,0		,5f			,100	);	// 88
		AddSoundProp((int)SndIdInGame.SND_REAPER_SWING			,	"ReaperSwing"						, 1 ,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 89
        // The gore chunk and blood entries pass 0 as the third argument with SND_FX_OFTEN, the
        // same pattern as the meteors but with 100 as the sixth argument.
        AddSoundProp((int)SndIdInGame.SND_GORE_CHUNK_BOUNCE				,   "FleshChunk"                        , 0 ,false  ,SndType.SND_FX_OFTEN   ,100,0      ,5f         ,100    );  // 90
        AddSoundProp((int)SndIdInGame.SND_GORE_BLOOD_SPURR             ,   "BloodSpurr"                        , 0 ,false  ,SndType.SND_FX_OFTEN   ,100,0      ,5f         ,100    );  // 91
		// The bomb tick uses SND_FX_OFTEN, while the explosion, loaded from the clip named
		// "Bomb_TooLate", uses SND_FX.
		AddSoundProp((int)SndIdInGame.SND_BOMB_TIC				,	"BombTic"							, 1	,false	,SndType.SND_FX_OFTEN	,100,0		,5f		,100	);	// 92
		AddSoundProp((int)SndIdInGame.SND_BOMB_EXPLODE			,	"Bomb_TooLate"						, 1	,false	,SndType.SND_FX			,100,0		,5f		,100	);	// 93
		
		AddSoundProp((int)SndIdInGame.SND_WARP_START				,	"Warp_Start"						, 1 ,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 94
		AddSoundProp((int)SndIdInGame.SND_WARP_END				,	"Warp_End"							, 1 ,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 95
		// The warp loop is the only entry that passes 2000 for both of the last two arguments, far
		// above the 5 and 100 most entries use.
		AddSoundProp((int)SndIdInGame.SND_WARP_LOOP				,	"Warp_Loop"							, 1 ,true	,SndType.SND_FX_OFTEN	,100,0		,2000	,2000	);	// 96
		
		// Destruction sounds pass 0 as the third argument, while the trap activation, rearm and
		// loop sounds that follow pass -1.
		AddSoundProp((int)SndIdInGame.SND_WOOD_DESTROYED			,	"TreeDestroyed"						, 0 ,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 97
		AddSoundProp((int)SndIdInGame.SND_TRAP_DESTROYED		,	"TrapDestroyed"						, 0 ,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 98
		AddSoundProp((int)SndIdInGame.SND_SPIKER_ACTIVATED		,	"SpikerActivated"					,-1	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 99
		AddSoundProp((int)SndIdInGame.SND_BEAR_TRAP_ACTIVATED		,	"BearTrapActivated"					,-1	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 100
		AddSoundProp((int)SndIdInGame.SND_IMPALER_MAT_ACTIVATED			,	"ImpalerMatActivated"				,-1	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 101
        // Slice tosser uses 100 and 300 as the last two arguments, unlike the 5 and 100 of its
        // trap neighbours.
        AddSoundProp((int)SndIdInGame.SND_SLICE_TOSSER_SHOOT     ,   "SliceTosserShoot"                  ,-1 ,false  ,SndType.SND_FX         ,100,0      ,100        ,300    );  // 102
		AddSoundProp((int)SndIdInGame.SND_GUILLOTINE_HIT_GROUND			,	"Guillotine_HitGround"				,-1	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 103
		AddSoundProp((int)SndIdInGame.SND_TRAP_REARM				,	"TrapRearm"							,-1	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 104
		AddSoundProp((int)SndIdInGame.SND_IMPALER_MAT_REARM				,	"ImpalerMatRearm"					,-1	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 105
		// All the trap loops pass true as the fourth argument. Only the saw loop uses
		// SND_FX_OFTEN. Acid and lava share 75, 50 and 300, and the laser skull uses 50, 100 and
		// 200.
		AddSoundProp((int)SndIdInGame.SND_SAW_LOOP						,	"SawLoop"							,-1	,true	,SndType.SND_FX_OFTEN	,100,0		,5f			,100	);	// 106
		AddSoundProp((int)SndIdInGame.SND_ACID_LOOP				,	"AcidLoop"							,-1	,true	,SndType.SND_FX			,75	,0		,50			,300	);	// 107
		AddSoundProp((int)SndIdInGame.SND_LAVA_LOOP					,	"LavaLoop"							,-1	,true	,SndType.SND_FX			,75	,0		,50			,300	);	// 108
		AddSoundProp((int)SndIdInGame.SND_LASER_SKULL_LOOP				,	"LaserSkullLoop"					,-1	,true	,SndType.SND_FX			,50	,0		,100		,200	);	// 109
		AddSoundProp((int)SndIdInGame.SND_GRINDER_LOOP					,	"GrinderLoop"						,-1	,true	,SndType.SND_FX			,100,0		,5f			,100	);	// 110
		AddSoundProp((int)SndIdInGame.SND_WRECKBALL_LOOP			,	"WreckballLoop"						,-1	,true	,SndType.SND_FX			,100,0		,5f			,100	);	// 111

		// The popup entries use the same clip names as the menu list and SND_GUI, while the
		// new-highscore entry next to them is SND_FX.
		AddSoundProp((int)SndIdInGame.SND_POP_IN				,	"PopUp-in"							, 1	,false	,SndType.SND_GUI		,100,0		,5f			,100	);	// 112
		AddSoundProp((int)SndIdInGame.SND_POP_OUT				,	"PopUp-Out"							, 1	,false	,SndType.SND_GUI		,100,0		,5f			,100	);	// 113
		AddSoundProp((int)SndIdInGame.SND_NEW_HIGHSCORE			,	"NewHighscore"						, 1 	,false	,SndType.SND_FX			,100,0		,5f			,100	);	// 114
		
		AddSoundProp((int)SndIdInGame.SND_POINTS			,	"BonusPoints"						, 1 ,false	,SndType.SND_FX_OFTEN	,100,0		,5f			,100	);	// 115
		// Avatar voices are all registered lazily with SND_AVATAR. Ouch clips pass 100 as the
		// sixth argument; the excited and intro-yell clips pass 30.
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_ALIEN_OUCH1			,	"Alien_Ouch1"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//116
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_ALIEN_OUCH2			,	"Alien_Ouch2"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//117
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_ALIEN_OUCH3			,	"Alien_Ouch3"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//118
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_ALIEN_EXCITED1		,	"Alien_Yahoo1"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//119
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_ALIEN_YELL		,	"Alien_IntroYell"						, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//120
		// Fred has two ouch clips and two excited clips, while Alien, Yeti and Dude have three
		// ouch clips and one excited clip each.
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_FRED_OUCH1			,	"Fred_Ouch1"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//121
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_FRED_OUCH2			,	"Fred_Ouch2"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//122
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_FRED_EXCITED1		,	"Fred_Excited1"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//123
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_FRED_EXCITED2		,	"Fred_Excited2"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//124
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_FRED_YELL		,	"Fred_IntroYell"						, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//125
		// The ids must stay consecutive, so inserting a voice inside one character's run means
		// renumbering every later entry, including the trailing position comments.
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_FRIDA_OUCH1			,	"Frida_Ouch1"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//126
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_FRIDA_OUCH2			,	"Frida_Ouch2"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//127
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_FRIDA_OUCH3			,	"Frida_Ouch3"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//128
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_FRIDA_EXCITED1		,	"Frida_Yahoo2"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//129
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_FRIDA_EXCITED2		,	"Frida_Yahoo1"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//130
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_FRIDA_YELL		,	"Frida_IntroYell"						, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//131
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_YETI_OUCH1			,	"Yeti_Ouch1"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//132
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_YETI_OUCH2			,	"Yeti_Ouch2"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//133
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_YETI_OUCH3			,	"Yeti_Ouch3"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//134
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_YETI_EXCITED1		,	"Yeti_Excited1"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//135
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_YETI_YELL		,	"Yeti_IntroYell"						, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//136
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_DUDE_OUCH1			,	"Dude_Ouch1"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//137
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_DUDE_OUCH2			,	"Dude_Ouch2"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//138
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_DUDE_OUCH3			,	"Dude_Ouch3"							, 1 ,false	,SndType.SND_AVATAR		,100,0		,5f		,100	);	//139
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_DUDE_EXCITED1		,	"Dude_Excited1"							, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//140
		AddSoundPropLazy((int)SndIdInGame.SND_AVATAR_DUDE_YELL		,	"Dude_IntroYell"						, 1 ,false	,SndType.SND_AVATAR		,30	,0		,5f		,100	);	//141
		
		// The mission-assigned id loads the clip named "SlideLeft". The GUI entries that close the
		// list use SND_GUI with the common values 1, false, 100, 0, 5 and 100.
		AddSoundProp((int)SndIdInGame.SND_MISSION_ASSIGNED			,	"SlideLeft"	 	 						, 1 ,false	,SndType.SND_GUI	,100,0		,5f		,100	);	// 142
		AddSoundProp((int)SndIdInGame.SND_STAR_ASSIGNED	,	"Mission-StarAssigned"	 	 				, 1 ,false	,SndType.SND_GUI	,100,0		,5f		,100	);	// 143

		// Level up is the last entry, at position 144, so a new sound goes after it with the next
		// consecutive id.
		AddSoundProp((int)SndIdInGame.SND_LEVEL_UP,   "LevelUp", 1, false, SndType.SND_GUI, 100, 0, 5f, 100);	//144
	}
}
