using UnityEngine;

/// <summary>
/// Holds information about the game mode in which player is in.
/// Controls the specifics of the game according to current mode.
/// </summary>
public class GameModeManager : MonoBehaviorSingleton<GameModeManager>
{
	// Feature will be exposed according to current game mode
	private enum Feature
	{
		ALLOW_RESURRECT,
        ALLOW_CONSUMABLES,
		ALLOW_CREATE_NPCS,
		ALLOW_REAPER,

		SHOW_DIFFICULTY_HINT,
		SHOW_FRIEND_HIGHSCORE,
        SHOW_SCORE,
		SHOW_INTRODUCTION,
		SHOW_ADRENALINE_BAR,
		SHOW_BONUS_NOTIFICATIONS,
		SHOW_SKULLIES,
        SHOW_CONSUMABLES,
        SHOW_VEHICLE_FUEL,

		ALLOW_ITEM_PORTAL,
		ALLOW_ITEM_MYSTERY_BOX,
		ALLOW_ITEM_BUCK, //bucks and coins
		ALLOW_ITEM_SHIELD,
		ALLOW_ITEM_LIFE,
		ALLOW_ITEM_TREASURE,
		ALLOW_ITEM_POINTS,
		ALLOW_ITEM_WARP,
		ALLOW_VEHICLES,
		ALLOW_FLYING_BIRDS,
        ALLOW_WEATHERS,
		ALLOW_MISSIONS,
		ALLOW_AUTOMATIC_DECORATIONS,
		ALLOW_AUTOMATIC_BREAKABLES,
		ALLOW_AUTOMATIC_TRAPS,
		ALLOW_AUTOMATIC_BOUNDARY_MARKERS,
		ALLOW_AUTOMATIC_NITROS,
	    VEHICLES_CONSUME_FUEL,
	
		SIZE
	}

	private GameMode mode;
	private bool[] features = new bool[(int)Feature.SIZE];

    /// <summary>
    /// Init object. Don't call this. It's for internal use
    /// </summary>
	protected override void Initialize ()
	{
		this.mode = LevelStartPreferences.GameMode;
		this.InitMode ();
	}

    /// <summary>
    /// Setup different features according to mode
    /// </summary>
	private void InitMode ()
    {
        switch(mode)
        {
            case GameMode.Normal:
                this.InitNormal();
                break;
            case GameMode.Mob:
                this.InitMob();
                break;
            case GameMode.VersusSinglePlayer:
                this.InitVersus();
                break;
            case GameMode.VersusMultiplayerSendMatch:
            case GameMode.VersusMultiplayerReplyMatch:
                this.InitVersus();
                break;
		default:
		    break;
        }
	}

    /// <summary>
    /// Setup different features for normal mode
    /// </summary>
    private void InitNormal ()
    {
        this.features[(int)Feature.ALLOW_RESURRECT] = true;
        this.features[(int)Feature.ALLOW_CONSUMABLES] = true;
        this.features[(int)Feature.ALLOW_CREATE_NPCS] = true;
        this.features[(int)Feature.ALLOW_REAPER] = true;
        this.features[(int)Feature.SHOW_DIFFICULTY_HINT] = true;
        this.features[(int)Feature.SHOW_FRIEND_HIGHSCORE] = true;
        this.features[(int)Feature.SHOW_SCORE] = true;
        this.features[(int)Feature.SHOW_INTRODUCTION] = true;
        this.features[(int)Feature.SHOW_ADRENALINE_BAR] = true;
        this.features[(int)Feature.SHOW_BONUS_NOTIFICATIONS] = true;
        this.features[(int)Feature.SHOW_SKULLIES] = true;
        this.features[(int)Feature.SHOW_CONSUMABLES] = true;
        this.features[(int)Feature.SHOW_VEHICLE_FUEL] = true;
        this.features[(int)Feature.ALLOW_ITEM_PORTAL] = true;
        this.features[(int)Feature.ALLOW_ITEM_MYSTERY_BOX] = true;
        this.features[(int)Feature.ALLOW_ITEM_BUCK] = true;
        this.features[(int)Feature.ALLOW_ITEM_SHIELD] = true;
        this.features[(int)Feature.ALLOW_ITEM_LIFE] = true;
        this.features[(int)Feature.ALLOW_ITEM_TREASURE] = true;
        this.features[(int)Feature.ALLOW_ITEM_POINTS] = true;
        this.features[(int)Feature.ALLOW_ITEM_WARP] = true;
        this.features[(int)Feature.ALLOW_VEHICLES] = true;
        this.features[(int)Feature.ALLOW_FLYING_BIRDS] = true;
        this.features[(int)Feature.ALLOW_WEATHERS] = true;
        this.features[(int)Feature.ALLOW_MISSIONS] = true;
        this.features[(int)Feature.ALLOW_AUTOMATIC_DECORATIONS] = true;
        this.features[(int)Feature.ALLOW_AUTOMATIC_BREAKABLES] = true;
        this.features[(int)Feature.VEHICLES_CONSUME_FUEL] = true;
    }

    /// <summary>
    /// Setup different features for mob mode
    /// </summary>
	private void InitMob ()
    {
        this.features[(int)Feature.ALLOW_REAPER] = true;
        this.features[(int)Feature.SHOW_ADRENALINE_BAR] = true;
        this.features[(int)Feature.SHOW_BONUS_NOTIFICATIONS] = true;
        this.features[(int)Feature.SHOW_SKULLIES] = true;
        this.features[(int)Feature.SHOW_CONSUMABLES] = true;
        this.features[(int)Feature.SHOW_VEHICLE_FUEL] = true;
        this.features[(int)Feature.ALLOW_CREATE_NPCS] = true;
        this.features[(int)Feature.ALLOW_FLYING_BIRDS] = true;
        this.features[(int)Feature.ALLOW_WEATHERS] = true;
        this.features[(int)Feature.ALLOW_VEHICLES] = true;

        this.features[(int)Feature.ALLOW_AUTOMATIC_DECORATIONS] = true;
        this.features[(int)Feature.ALLOW_AUTOMATIC_BREAKABLES] = true;
        this.features[(int)Feature.VEHICLES_CONSUME_FUEL] = true;
    }

    /// <summary>
    /// Setup different features for boss races
    /// </summary>
    private void InitVersus ()
    {
        this.features[(int)Feature.ALLOW_REAPER] = true;
        this.features[(int)Feature.ALLOW_AUTOMATIC_DECORATIONS] = true;
        this.features[(int)Feature.ALLOW_AUTOMATIC_TRAPS] = true;
        this.features[(int)Feature.ALLOW_AUTOMATIC_BOUNDARY_MARKERS] = true;
        this.features[(int)Feature.ALLOW_AUTOMATIC_NITROS] = true;
        
        this.features[(int)Feature.ALLOW_WEATHERS] = true;
    }

    /// <summary>
    /// Returns current game mode
    /// </summary>
    /// <returns>current game mode</returns>
	public static GameMode GetMode ()
	{
		return MonoBehaviorSingleton<GameModeManager>.Instance.mode;
	}

    /// <summary>
    /// Returns if current game mode is one of the versus modes
    /// </summary>
    /// <returns>true if current game mode is one of the versus modes</returns>
    public static bool IsAnyVersusMode()
    {
        return (MonoBehaviorSingleton<GameModeManager>.Instance.mode == GameMode.VersusSinglePlayer ||
               MonoBehaviorSingleton<GameModeManager>.Instance.mode == GameMode.VersusMultiplayerSendMatch ||
               MonoBehaviorSingleton<GameModeManager>.Instance.mode == GameMode.VersusMultiplayerReplyMatch);
    }

    /// <summary>
    /// Returns true if resurrecting is possible in the current mode
    /// </summary>
    /// <returns>true if resurrecting is possible in current game mode</returns>
	public static bool AllowResurrect ()
	{
	    return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_RESURRECT];
	}

    /// <summary>
    /// Returns if Consumables are allowed in the current mode
    /// </summary>
    /// <returns>if consumables are allowed in current mode</returns>
    public static bool AllowConsumables()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_CONSUMABLES];
    }

    /// <summary>
    /// Returns if NPCs are allowed in the current mode
    /// </summary>
    /// <returns>if NPCs are allowed in current mode</returns>
    public static bool AllowCreateNpcs()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_CREATE_NPCS];
    }

    /// <summary>
    /// Returns if grim reaper is allowed in the current mode
    /// </summary>
    /// <returns>if grim reaper is allowed in the current mode</returns>
    public static bool AllowReaper()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_REAPER];
    }

    /// <summary>
    /// Returns if difficulty hints should be shown in the current mode
    /// </summary>
    /// <returns>if difficulty hints should be shown in the current mode</returns>
    public static bool ShowDifficultyHint()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.SHOW_DIFFICULTY_HINT];
    }

    /// <summary>
    /// Returns if information about friend's highscoreshould be shown in the current mode
    /// </summary>
    /// <returns>if information about friend's highscoreshould be shown in the current mode</returns>
    public static bool ShowFriendHighscore()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.SHOW_FRIEND_HIGHSCORE];
    }

    /// <summary>
    /// Returns if score hints should be shown in the current mode
    /// </summary>
    /// <returns>if score hints should be shown in the current mode</returns>
    public static bool ShowScore()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.SHOW_SCORE];
    }

    /// <summary>
    /// Returns if introduction should be shown in the current mode
    /// </summary>
    /// <returns>if introduction should be shown in the current mode</returns>
	public static bool ShowIntroduction()
	{
		return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.SHOW_INTRODUCTION];
	}

    /// <summary>
    /// Returns if adrenaline bar should be shown in the current mode
    /// </summary>
    /// <returns>if adrenaline bar should be shown in the current mode</returns>
    public static bool ShowAdrenalineBar()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.SHOW_ADRENALINE_BAR];
    }

    /// <summary>
    /// Returns if bonus notifications should be shown in the current mode
    /// </summary>
    /// <returns>if bonus notifications should be shown in the current mode</returns>
    public static bool ShowBonusNotifications()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.SHOW_BONUS_NOTIFICATIONS];
    }

    /// <summary>
    /// Returns if skullies should be shown in the current mode
    /// </summary>
    /// <returns>if skullies should be shown in the current mode</returns>
    public static bool ShowSkullies()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.SHOW_SKULLIES];
    }

    /// <summary>
    /// Returns if consumables should be shown in the current mode
    /// </summary>
    /// <returns>if consumables should be shown in the current mode</returns>
    public static bool ShowConsumables()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.SHOW_CONSUMABLES];
    }

    /// <summary>
    /// Returns if vehicle fuel should be shown in the current mode
    /// </summary>
    /// <returns>if vehicle fuel should be shown in the current mode</returns>
    public static bool ShowVehicleFuel()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.SHOW_VEHICLE_FUEL];
    }

    /// <summary>
    /// Returns if item portal is allowed in the current mode
    /// </summary>
    /// <returns>if item portal is allowed in current mode</returns>
    public static bool AllowItemPortal()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_ITEM_PORTAL];
    }

    /// <summary>
    /// Returns if Mystery Boxes are allowed in the current mode
    /// </summary>
    /// <returns>if Mystery Boxes are allowed in current mode</returns>
    public static bool AllowItemMysteryBox()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_ITEM_MYSTERY_BOX];
    }

    /// <summary>
    /// Returns if Bucks and Coins are allowed in the current mode
    /// </summary>
    /// <returns>if Bucks and Coins are allowed in current mode</returns>
    public static bool AllowItemBuck()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_ITEM_BUCK];
    }

    /// <summary>
    /// Returns if Shields are allowed in the current mode
    /// </summary>
    /// <returns>if Shields are allowed in current mode</returns>
    public static bool AllowItemShield()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_ITEM_SHIELD];
    }

    /// <summary>
    /// Returns if Lives are allowed in the current mode
    /// </summary>
    /// <returns>if Lives are allowed in current mode</returns>
    public static bool AllowItemLife()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_ITEM_LIFE];
    }

    /// <summary>
    /// Returns if Treasures are allowed in the current mode
    /// </summary>
    /// <returns>if Treasures are allowed in current mode</returns>
    public static bool AllowItemTreasure()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_ITEM_TREASURE];
    }

    /// <summary>
    /// Returns if Idols are allowed in the current mode
    /// </summary>
    /// <returns>if Idols are allowed in current mode</returns>
    public static bool AllowItemPoints()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_ITEM_POINTS];
    }

    /// <summary>
    /// Returns if warps are allowed in the current mode
    /// </summary>
    /// <returns>if warps are allowed in current mode</returns>
    public static bool AllowItemWarp()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_ITEM_WARP];
    }

    /// <summary>
    /// Returns if flying birds are allowed in the current mode
    /// </summary>
    /// <returns>if flying birds are allowed in the current mode</returns>
    public static bool AllowFlyingBirds()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_FLYING_BIRDS];
    }

    /// <summary>
    /// Returns if weather is allowed in the current mode
    /// </summary>
    /// <returns>if weather is allowed in current mode</returns>
    public static bool AllowWeathers()
	{
		return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_WEATHERS];
	}

    /// <summary>
    /// Returns if vehicles are allowed in the current mode
    /// </summary>
    /// <returns>if vehicles are allowed in current mode</returns>
	public static bool AllowVehicles ()
	{
		return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_VEHICLES];
	}

    /// <summary>
    /// Returns if missions are allowed in the current mode
    /// </summary>
    /// <returns>if missions are allowed in current mode</returns>
    public static bool AllowMissions()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_MISSIONS];
    }

    /// <summary>
    /// Returns if automatic decoration-placing is allowed in the current mode
    /// </summary>
    /// <returns>if automatic decoration-placing is allowed in current mode</returns>
    public static bool AllowAutomaticDecorations()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_AUTOMATIC_DECORATIONS];
    }

    /// <summary>
    /// Returns if automatic breakables distribution is allowed in the current mode
    /// </summary>
    /// <returns>if automatic breakables distribution is allowed in current mode</returns>
    public static bool AllowAutomaticBreakables()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_AUTOMATIC_BREAKABLES];
    }

    /// <summary>
    /// Returns if automatic traps creation is allowed in the current mode
    /// </summary>
    /// <returns>if automatic traps creation is allowed in current mode</returns>
    public static bool AllowAutomaticTraps()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_AUTOMATIC_TRAPS];
    }

    /// <summary>
    /// Returns if automatic boundary markers creation is allowed in the current mode
    /// </summary>
    /// <returns>if automatic boundary markers creation is allowed in current mode</returns>
    public static bool AllowAutomaticBoundaryMarkers()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_AUTOMATIC_BOUNDARY_MARKERS];
    }

    /// <summary>
    /// Returns if automatic nitros creation is allowed in the current mode
    /// </summary>
    /// <returns>if automatic nitros creation is allowed in current mode</returns>
    public static bool AllowAutomaticNitros()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.ALLOW_AUTOMATIC_NITROS];
    }

    /// <summary>
    /// Returns if vehicles consume fuel in the current mode
    /// </summary>
    /// <returns>if vehicles consume fuel in current mode</returns>
    public static bool VehiclesConsumeFuel()
    {
        return MonoBehaviorSingleton<GameModeManager>.Instance.features[(int)Feature.VEHICLES_CONSUME_FUEL];
    }
}
