/*
 * Registers the in-game incentive popups once at start, then acts each time the GUI transition
 * manager enters the state named by IncentivesState. On that entry it takes one path: continue at
 * once if the player came from the Shop, show a full-screen interstitial if enough plays have
 * passed, show the best pending incentive, or go straight on with GoNext. The interstitial path is
 * a chain of SolnoLioTapJoy event handlers that attach and detach themselves step by step, with
 * Update putting a time limit on the ad request. The fields count, playsCount,
 * waitingInterstitial, lastTime and lastState carry state between these asynchronous callbacks.
 */
using UnityEngine;

public class InGameIncentives : MonoBehaviour
{
    /// <summary>
    /// Values passed as the third Incentive constructor argument: PRIORITY_UNIQUE for the general
    /// tips and shop nudges below, and PRIORITY_MISSION for the mission-related entries.
    /// </summary>
    private const int PRIORITY_UNIQUE = 1;
    private const int PRIORITY_MISSION = 2;
    private const int PRIORITY_INTERSTICIAL = 3;
    private const int PRIORITY_LOCATION = 4;
    
    private const int LEVEL_FOR_INTERSTITIAL = 5;
    /// <summary>
    /// Number of plays that must pass after the playsCount snapshot before MustShowInterstitial
    /// allows another full-screen ad.
    /// </summary>
    private const int PLAYS_COUNT_FOR_INTERSTITIAL = 5;
    
    /// <summary>
    /// Name of the transition-manager state that OnChangeState reacts to. It starts as an empty
    /// string and is hidden in the Inspector.
    /// </summary>
    [HideInInspector]
    public string IncentivesState = string.Empty;
    
	/// <summary>
	/// Subscribes to state changes and registers every in-game incentive with the shared
	/// IncentivesManager. It then snapshots the play count, so the first interstitial also waits
	/// for PLAYS_COUNT_FOR_INTERSTITIAL further plays.
	/// </summary>
	void Start ()
	{
		// Every state change reaches OnChangeState, not only the incentive state, which is how
		// lastState can hold the state seen just before it.
		MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.OnChangeState += OnChangeState;

        // Titles and texts are looked up in the Popups localization table. Each icon array follows
        // the layout InfoPopup reads from a popup's Params: atlas name, sprite name and an
        // optional float scale.
        IncentivesManager.AddIncentive(new Incentive("HowToUseMagnet",
                                                     null,
                                                     PRIORITY_UNIQUE,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "HowToUseMagnetTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "HowToUseMagnet", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new ShopItemUpgradeLevelEvaluator((int)ShopCategory.Magnet,
                                                                                       1,
                                                                                       1,
                                                                                       false),
                                                     new object[2] { "ShopHDIcons", "Magnet" },
                                                     null,
                                                     null,
                                                     true));
        
        // This icon array has a third element, 0.5f, which InfoPopup applies as a scale to halve
        // the icon's size after its first refresh.
        IncentivesManager.AddIncentive(new Incentive("AdrenalineBonusExplanation",
                                                     null,
                                                     PRIORITY_UNIQUE,
                                                     1,
                                                     0,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "AdrenalineBonusExplanationTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "AdrenalineBonusExplanation", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new AdrenalineBonusCapEvaluator(3,
                                                                                     3),
                                                     new object[3] { "Objects", "BonusCap_Icon", 0.5f },
                                                     null,
                                                     null,
                                                     true));
        
        // Uses the same evaluator class as LotsOfBucks, with the boolean flag false there and true
        // here. The "GoShop" string and callback after the icon pair a shop transition with a
        // ShopGUI tab switch that runs once the transition ends.
        IncentivesManager.AddIncentive(new Incentive("LotsOfSkullies",
                                                     null,
                                                     PRIORITY_UNIQUE,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "LotsOfSkulliesTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "LotsOfSkullies", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new LotsOfSkulliesEvaluator(2000,
                                                                                 false),
                                                     new object[2] { "MainMenu_Icons", "Shop" },
                                                     "GoShop",
                                                     OnShopTransitionEndSwitchToTabWithSomethingToBuyInSkullies));
        
        // Differs from LotsOfSkullies only in its evaluator arguments, icon, texts and end
        // callback. The callback asks ShopGUI for ShowTabWithSomethingToBuyInBucks instead of the
        // skullies variant.
        IncentivesManager.AddIncentive(new Incentive("LotsOfBucks",
                                                     null,
                                                     PRIORITY_UNIQUE,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "LotsOfBucksTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "LotsOfBucks", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new LotsOfSkulliesEvaluator(5,
                                                                                 true),
                                                     new object[2] { "Objects", "Hard_Cash_Icon" },
                                                     "GoShop",
                                                     OnShopTransitionEndSwitchToTabWithSomethingToBuyInBucks));
        
        // LeaveGrimmyBehind and SprintIncentive share the Hints/Icon_Speed icon and pass nothing
        // after the icon array, so no shop transition or end callback is given.
        IncentivesManager.AddIncentive(new Incentive("LeaveGrimmyBehind",
                                                     null,
                                                     PRIORITY_UNIQUE,
                                                     1,
                                                     0,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "LeaveGrimmyBehindTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "LeaveGrimmyBehind", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new LeaveGrimmyBehindEvaluator(),
                                                     new object[2] { "Hints", "Icon_Speed" }));
        
        // Built the same way as LeaveGrimmyBehind; only the evaluator and the localization keys
        // differ.
        IncentivesManager.AddIncentive(new Incentive("SprintIncentive",
                                                     null,
                                                     PRIORITY_UNIQUE,
                                                     1,
                                                     0,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "SprintIncentiveTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "SprintIncentive", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new SprintIncentiveEvaluator(),
                                                     new object[2] { "Hints", "Icon_Speed" }));
        
        // The evaluator checks the SkullyMultiplier shop category, and on success
        // OnShopTransitionEndSwitchToSkullyMultiplier opens the Upgrades tab at that same
        // category. The two must stay in step.
        IncentivesManager.AddIncentive(new Incentive("BuySkullyMultiplier",
                                                     null,
                                                     PRIORITY_UNIQUE,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "BuySkullyMultiplierTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "BuySkullyMultiplier", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new ShopItemUpgradeLevelEvaluator((int)ShopCategory.SkullyMultiplier,
                                                                                       0,
                                                                                       0,
                                                                                       true),
                                                     new object[2] { "ShopHDIcons", "SkullyUpgrade" },
                                                     "GoShop",
                                                     OnShopTransitionEndSwitchToSkullyMultiplier));
        
        // Its icon comes from the InGameMenu atlas rather than a shop atlas, and no shop
        // transition follows.
        IncentivesManager.AddIncentive(new Incentive("ChangeDifficultyIncentive",
                                                     null,
                                                     PRIORITY_UNIQUE,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "ChangeDifficultyIncentiveTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "ChangeDifficultyIncentive", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new ChangeDifficultyEvaluator(),
                                                     new object[2] { "InGameMenu", "Difficulty" }));
        
        // First PRIORITY_MISSION entry. TagMission differs from the other mission entries in
        // passing 3 rather than 0 as the sixth argument and in having no shop transition.
        IncentivesManager.AddIncentive(new Incentive("TagMission",
                                                     null,
                                                     PRIORITY_MISSION,
                                                     1,
                                                     1,
                                                     3,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "TaggedMissionTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "TaggedMission", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new TagMissionEvaluator(),
                                                     new object[2] { "Objects", "Tagged_Mission" }));
        
        // Each vehicle mission entry pairs a shop category with a vehicle type in its evaluator,
        // and its end callback opens the Upgrades tab at that same category. The pairings are
        // IceCar for Snowball, Snowmobile for Snowmobile and Hoverboard for Jetpack, so a change
        // on one side must be mirrored on the other.
        IncentivesManager.AddIncentive(new Incentive("SnowballMission",
                                                     null,
                                                     PRIORITY_MISSION,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "SnowballMissionTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "SnowballMission", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new ShopItemUpgradeLevelMissionEvaluator((int)ShopCategory.IceCar,
                                                                                              0,
                                                                                              3,
                                                                                              null,
                                                                                              VehicleType.Snowball),
                                                     new object[2] { "ShopHDIcons", "Snowball" },
                                                     "GoShop",
                                                     OnShopTransitionEndSwitchToSnowball));
        
        // Snowmobile pairing: the evaluator checks ShopCategory.Snowmobile for
        // VehicleType.Snowmobile, and OnShopTransitionEndSwitchToSnowmobile opens that category.
        IncentivesManager.AddIncentive(new Incentive("SnowmobileMission",
                                                     null,
                                                     PRIORITY_MISSION,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "SnowmobileMissionTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "SnowmobileMission", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new ShopItemUpgradeLevelMissionEvaluator((int)ShopCategory.Snowmobile,
                                                                                              0,
                                                                                              3,
                                                                                              null,
                                                                                              VehicleType.Snowmobile),
                                                     new object[2] { "ShopHDIcons", "Snowmobile" },
                                                     "GoShop",
                                                     OnShopTransitionEndSwitchToSnowmobile));
        
        // Jetpack pairing: the evaluator checks ShopCategory.Hoverboard, and
        // OnShopTransitionEndSwitchToJetpack opens the same Hoverboard category.
        IncentivesManager.AddIncentive(new Incentive("JetpackMission",
                                                     null,
                                                     PRIORITY_MISSION,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "JetpackMissionTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "JetpackMission", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new ShopItemUpgradeLevelMissionEvaluator((int)ShopCategory.Hoverboard,
                                                                                              0,
                                                                                              3,
                                                                                              null,
                                                                                              VehicleType.Jetpack),
                                                     new object[2] { "ShopHDIcons", "Jetpack" },
                                                     "GoShop",
                                                     OnShopTransitionEndSwitchToJetpack));
        
        // Here the evaluator takes a list of mission types instead of a vehicle, passing
        // VehicleType.None. All four skully-collecting missions lead to the Magnet upgrade.
        IncentivesManager.AddIncentive(new Incentive("SkulliesMission",
                                                     null,
                                                     PRIORITY_MISSION,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "SkulliesMissionTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "SkulliesMission", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new ShopItemUpgradeLevelMissionEvaluator((int)ShopCategory.Magnet,
                                                                                              0,
                                                                                              3,
                                                                                              new MissionType[]{ MissionType.CollectSkullies,
                                                                                                                 MissionType.CollectSkulliesCombo,
                                                                                                                 MissionType.CollectSkulliesOnAir,
                                                                                                                 MissionType.CollectSkulliesTreasureCave},
                                                                                              VehicleType.None),
                                                     new object[2] { "ShopHDIcons", "Magnet" },
                                                     "GoShop",
                                                     OnShopTransitionEndSwitchToMagnet));
        
        // A single mission type, GetLuckyBreak, is tied to the MagicHat category, which is also
        // the category OnShopTransitionEndSwitchToLuckyBreak opens.
        IncentivesManager.AddIncentive(new Incentive("LuckyBreakMission",
                                                     null,
                                                     PRIORITY_MISSION,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "LuckyBreakMissionTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "LuckyBreakMission", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new ShopItemUpgradeLevelMissionEvaluator((int)ShopCategory.MagicHat,
                                                                                              0,
                                                                                              3,
                                                                                              new MissionType[]{ MissionType.GetLuckyBreak },
                                                                                              VehicleType.None),
                                                     new object[2] { "ShopHDIcons", "Luck" },
                                                     "GoShop",
                                                     OnShopTransitionEndSwitchToLuckyBreak));
        
        // TravelDistanceWarp missions are tied to the Dynamite category, and
        // OnShopTransitionEndSwitchToWarp opens that same category.
        IncentivesManager.AddIncentive(new Incentive("WarpMission",
                                                     null,
                                                     PRIORITY_MISSION,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "WarpMissionTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "WarpMission", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new ShopItemUpgradeLevelMissionEvaluator((int)ShopCategory.Dynamite,
                                                                                              0,
                                                                                              3,
                                                                                              new MissionType[]{ MissionType.TravelDistanceWarp },
                                                                                              VehicleType.None),
                                                     new object[2] { "ShopHDIcons", "WArp" },
                                                     "GoShop",
                                                     OnShopTransitionEndSwitchToWarp));
        
        // Boost missions use ShopItemAmountMissionEvaluator with a numeric item id instead of a
        // ShopCategory. The 200 here must equal the id OnShopTransitionEndSwitchToShield passes to
        // ShowTab on the Boosts tab.
        IncentivesManager.AddIncentive(new Incentive("BuyShieldsMission",
                                                     null,
                                                     PRIORITY_MISSION,
                                                     1,
                                                     1,
                                                     0,
                                "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "BuyShieldsMissionTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "BuyShieldsMission", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new ShopItemAmountMissionEvaluator(200,
                                                                                        0,
                                                                                        0,
                                                                                        new MissionType[]{ MissionType.NearMiss,
                                                                                                           MissionType.TrapTriggered,
                                                                                                           MissionType.UseShield},
                                                                                        VehicleType.None),
                                                     new object[2] { "ShopHDIcons", "Shield" },
                                                     "GoShop",
                                                     OnShopTransitionEndSwitchToShield));
        
        // Same layout as BuyShieldsMission, with id 201 matching the ShowTab call in
        // OnShopTransitionEndSwitchToEarlyStart and a single ReachDistance mission type.
        IncentivesManager.AddIncentive(new Incentive("BuyEarlyStartMission",
                                                     null,
                                                     PRIORITY_MISSION,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "BuyEarlyStartMissionTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "BuyEarlyStartMission", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new ShopItemAmountMissionEvaluator(201,
                                                                                        0,
                                                                                        0,
                                                                                        new MissionType[] { MissionType.ReachDistance },
                                                                                        VehicleType.None),
                                                     new object[2] { "ShopHDIcons", "HeadStart" },
                                                     "GoShop",
                                                     OnShopTransitionEndSwitchToEarlyStart));
        
        // Registered after the missions but with PRIORITY_UNIQUE. The 5001 given to
        // DarkTunnelsEvaluator is the same id OnShopTransitionEndSwitchToDarkTunnels opens on the
        // Worlds tab.
        IncentivesManager.AddIncentive(new Incentive("BuyDarkTunnels",
                                                     null,
                                                     PRIORITY_UNIQUE,
                                                     1,
                                                     1,
                                                     0,
                                                     "InfoPopup",
                                                     GUI3DLocalization.Instance.GetText("Popups", "BuyDarkTunnelsTitle", "!BAD_TEXT!"),
                                                     GUI3DLocalization.Instance.GetText("Popups", "BuyDarkTunnelsText", "!BAD_TEXT!"),
                                                     0,
                                                     true,
                                                     new DarkTunnelsEvaluator(5001),
                                                     new object[2] { "WorldsHDIcons", "Tunnels" },
                                                     "GoShop",
                                                     OnShopTransitionEndSwitchToDarkTunnels));
        
        // The snapshot is taken after registration. MustShowInterstitial compares the live
        // PlaysCount against it, so plays are counted from this moment rather than from zero.
        playsCount = ConfigParams.Instance.PlaysCount;
    }
    
	#region incentive callbacks
    /// <summary>
    /// Runs for every state the transition manager enters, but only an entry into IncentivesState
    /// does anything. The branches are tried in order, so each entry produces exactly one of: Shop
    /// return, interstitial, incentive popup or plain GoNext.
    /// </summary>
    private void OnChangeState(string state)
    {
        if (state == IncentivesState)
        {
            // Cleared first so that an ad request left from an earlier entry stops being timed out
            // by Update.
            waitingInterstitial = false;
			// lastState still holds the previous state here because it is updated only at the end
			// of this method. Coming back from the Shop skips ads and incentives and continues
			// with GoNext, passing true.
			if (lastState == "Shop")
			{
				MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoNext", true);
			}
            else if (MustShowInterstitial())
            {
                // From here control continues asynchronously in OnFullScreenAdSucceeded,
                // OnFullScreenAdFailed or the timeout in Update. Each of these eventually runs a
                // transition.
                ShowFullScreenAd();
            }
            else if (IncentivesManager.CheckForIncentive())
            {
                // OnClose picks the next transition once the player dismisses the popup.
                IncentivesManager.ShowCurrentIncentive(OnClose);
            }
            else
            {
                // No ad and no incentive are due, so the state is left at once.
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoNext", false);
            }
        }
		
		// Recorded for every state, matching or not, so the next entry can tell whether it came
		// from the Shop.
		lastState = state;
    }
    
	#region interstitials
	/// <summary>
	/// Returns true only on Android or iPhone builds when the ad service is connected, startup info
	/// is present with interstitials enabled, and enough plays have passed. Example: with
	/// playsCount 10, a PlaysCount of 14 gives 4 and returns false; 15 gives 5, returns true and
	/// moves the snapshot to 15, so the next ad needs 20. The snapshot moves whenever this returns
	/// true, whatever the ad request later does.
	/// </summary>
	private bool MustShowInterstitial()
	{
		
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The conditions are joined with &&, which stops at the first false one, so
			// interstitialsEnabled is read only after StartupInfo has been checked for null.
			if (SolnoLioTapJoy.Instance.IsConnected &&
			    StartupInfoManager.IsStartupInfoAvailable() &&
			    (StartupInfoManager.StartupInfo != null) &&
			    StartupInfoManager.StartupInfo.interstitialsEnabled &&
			        ((ConfigParams.Instance.PlaysCount - playsCount) >= PLAYS_COUNT_FOR_INTERSTITIAL))
			{
				playsCount = ConfigParams.Instance.PlaysCount;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Starts the timeout clock and attaches both result handlers before calling GetFullScreenAd,
	/// so a result raised during that call is still caught.
	/// </summary>
	private void ShowFullScreenAd()
	{
		// Real time is used so the TimeOut in Update still runs out when Time.timeScale is zero.
		lastTime = Time.realtimeSinceStartup;
		waitingInterstitial = true;
		SolnoLioTapJoy.getFullScreenAdSucceeded += OnFullScreenAdSucceeded;
		SolnoLioTapJoy.getFullScreenAdFailed += OnFullScreenAdFailed;
		SolnoLioTapJoy.Instance.GetFullScreenAd();
	}
	
	/// <summary>
	/// The ad has loaded. This stops the timeout and detaches the request handlers so a repeated
	/// result event does nothing. It listens for the view closing before showing the ad, because
	/// OnViewClosed is where the flow resumes.
	/// </summary>
	private void OnFullScreenAdSucceeded()
	{
		waitingInterstitial = false;
		
		SolnoLioTapJoy.getFullScreenAdSucceeded -= OnFullScreenAdSucceeded;
		SolnoLioTapJoy.getFullScreenAdFailed -= OnFullScreenAdFailed;
		SolnoLioTapJoy.viewClosed += OnViewClosed;
		
		SolnoLioTapJoy.Instance.ShowFullScreenAd();
	}

	/// <summary>
	/// No ad is available, so it falls back to the same incentive-or-GoNext choice OnChangeState
	/// makes when no interstitial is due.
	/// </summary>
	private void OnFullScreenAdFailed()
	{
		waitingInterstitial = false;
		
		SolnoLioTapJoy.getFullScreenAdSucceeded -= OnFullScreenAdSucceeded;
		SolnoLioTapJoy.getFullScreenAdFailed -= OnFullScreenAdFailed;
		
		if (IncentivesManager.CheckForIncentive())
		{
			IncentivesManager.ShowCurrentIncentive(OnClose);
		}
		else
		{
			MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoNext", false);
		}
	}
	
	/// <summary>
	/// Detaches itself on the first call, so one close is handled per shown ad. After a full-screen
	/// ad it clears any pending earnings and starts the balance query and spend. Any other view
	/// type continues with GoNext.
	/// </summary>
	private void OnViewClosed(TapjoyViewType obj)
	{
		SolnoLioTapJoy.viewClosed -= OnViewClosed;
		
		if (obj == TapjoyViewType.FULL_SCREEN_AD)
		{
			if (SolnoLioTapJoy.Instance.PendingEarnings > 0)
			{
				SolnoLioTapJoy.Instance.ResetPendingEarnings();
			}
			
			SpendTapPoints();
		}
		else
		{
			MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoNext", false);
		}
	}
	
	/// <summary>
	/// Queries the point balance like SpendTapPoints does, but without opening the Processing popup
	/// first.
	/// </summary>
	private void EarnReward()
	{
		GetTapPoints();
	}
	
	/// <summary>
	/// Opens the Processing popup before the balance query. Every later branch (OnSuccess with
	/// zero, OnSpendSuccess, OnError) closes the current popup, which this step leaves on screen.
	/// </summary>
	private void SpendTapPoints()
	{
		GUI3DPopupManager.Instance.ShowPopup("Processing");
		
		GetTapPoints();
	}
	
	/// <summary>
	/// Attaches the balance handlers before making the request; OnSuccess or OnError detaches them
	/// again.
	/// </summary>
	private void GetTapPoints()
	{
		SolnoLioTapJoy.getTapPointsSucceeded += OnSuccess;
		SolnoLioTapJoy.getTapPointsFailed += OnError;
		
		SolnoLioTapJoy.Instance.GetTapPoints();
	}
	
	/// <summary>
	/// Receives the current point balance. A non-zero balance is recorded as an earn event and
	/// spent in full. Zero closes the Processing popup with Cancel and hands it OnClose, which
	/// takes its GoNext branch for any result other than Success. Example: a value of 30 sets count
	/// to 30, dispatches OfferWallEarnCurrencyEvent(30) and calls SpendTapPoints(30).
	/// </summary>
	private void OnSuccess(int value)
	{
		SolnoLioTapJoy.getTapPointsSucceeded -= OnSuccess;
		SolnoLioTapJoy.getTapPointsFailed -= OnError;
		
		// Kept in a field because OnSpendSuccess credits this stored amount, not the value it is
		// passed.
		count = value;
		
		if (count != 0)
		{
			// OnError is attached again, this time for a spend failure. It detaches both the
			// balance and the spend handlers, so it works after either step.
			SolnoLioTapJoy.spendTapPointsSucceeded += OnSpendSuccess;
			SolnoLioTapJoy.spendTapPointsFailed += OnError;
			
			GameEventDispatcher.Dispatch(null, new OfferWallEarnCurrencyEvent(value));
			
			SolnoLioTapJoy.Instance.SpendTapPoints(value);
		}
		else
		{
			GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Cancel, OnClose);
		}
	}
	
	/// <summary>
	/// The points were spent. It closes Processing, adds the stored count to PlayerHardCash, shows
	/// OfferWallReward with that amount and continues with GoNext when that popup closes. Example:
	/// count 30 adds 30 to PlayerHardCash, and count goes back to 0.
	/// </summary>
	private void OnSpendSuccess(int value)
	{
		SolnoLioTapJoy.spendTapPointsSucceeded -= OnSpendSuccess;
		SolnoLioTapJoy.spendTapPointsFailed -= OnError;
		
		GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Cancel);
		
		// If count is zero, nothing is credited and no reward popup is shown; it just moves on.
		if (count != 0)
		{
			GameDataBase<GameData>.Instance.PlayerHardCash += count;
			
			GUI3DPopupManager.Instance.ShowPopup("OfferWallReward", OnCloseFullscreenAd, count);
			
			// Reset so a second spend success without a new balance query credits nothing.
			count = 0;
		}
		else
		{
			MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoNext", false);
		}
	}
	
	/// <summary>
	/// Shared end point for the reward popup and the error popup. The popup result is ignored.
	/// </summary>
	private void OnCloseFullscreenAd(GUI3DPopupManager.PopupResult res)
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoNext", false);
	}
	
	/// <summary>
	/// Handles a failure of either the balance query or the spend. It detaches all four handlers,
	/// replaces the Processing popup with an error popup, and runs GoNext when that popup closes.
	/// No currency is credited on this path.
	/// </summary>
	private void OnError()
	{
		SolnoLioTapJoy.getTapPointsSucceeded -= OnSuccess;
		SolnoLioTapJoy.getTapPointsFailed -= OnError;
		
		SolnoLioTapJoy.spendTapPointsSucceeded -= OnSpendSuccess;
		SolnoLioTapJoy.spendTapPointsFailed -= OnError;
		
		GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Cancel);
		
		GUI3DPopupManager.Instance.ShowPopup("Error", "An error has occurred.", OnCloseFullscreenAd);
	}
	#endregion
	
	#region incentives
    /// <summary>
    /// Close callback for incentive popups. A Success result on an incentive that has a
    /// TransitionToExecute runs that transition with its end callback. Any other result, or a
    /// missing transition, continues with GoNext. It never looks for a second incentive, so at most
    /// one is shown per state entry.
    /// </summary>
    private void OnClose(GUI3DPopupManager.PopupResult res)
    {
        if (res == GUI3DPopupManager.PopupResult.Success && (IncentivesManager.LastIncentive != null) && (IncentivesManager.LastIncentive.TransitionToExecute != null))
        {
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition(IncentivesManager.LastIncentive.TransitionToExecute, IncentivesManager.LastIncentive.TransitionEndCallback, false);
        }
        else
        {
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoNext", false);
        }
    }
    
    /// <summary>
    /// Transition end callbacks: each acts only when the transition reports true and a ShopGUI
    /// instance exists. It then opens the tab and entry that match the evaluator of the incentive
    /// that registered it.
    /// </summary>
    private void OnShopTransitionEndSwitchToSnowball(bool res)
    {
        if (res && (MonoBehaviorSingletonGUI3D<ShopGUI>.Instance != null))
        {
            MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTab(ShopGUI.ShopTab.Upgrades, (int)ShopCategory.IceCar);
        }
    }
    
    private void OnShopTransitionEndSwitchToSnowmobile(bool res)
    {
        if (res && (MonoBehaviorSingletonGUI3D<ShopGUI>.Instance != null))
        {
            MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTab(ShopGUI.ShopTab.Upgrades, (int)ShopCategory.Snowmobile);
        }
    }
    
    private void OnShopTransitionEndSwitchToJetpack(bool res)
    {
        if (res && (MonoBehaviorSingletonGUI3D<ShopGUI>.Instance != null))
        {
            MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTab(ShopGUI.ShopTab.Upgrades, (int)ShopCategory.Hoverboard);
        }
    }
    
    private void OnShopTransitionEndSwitchToMagnet(bool res)
    {
        if (res && (MonoBehaviorSingletonGUI3D<ShopGUI>.Instance != null))
        {
            MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTab(ShopGUI.ShopTab.Upgrades, (int)ShopCategory.Magnet);
        }
    }
    
    private void OnShopTransitionEndSwitchToLuckyBreak(bool res)
    {
        if (res && (MonoBehaviorSingletonGUI3D<ShopGUI>.Instance != null))
        {
            MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTab(ShopGUI.ShopTab.Upgrades, (int)ShopCategory.MagicHat);
        }
    }
    
    private void OnShopTransitionEndSwitchToWarp(bool res)
    {
        if (res && (MonoBehaviorSingletonGUI3D<ShopGUI>.Instance != null))
        {
            MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTab(ShopGUI.ShopTab.Upgrades, (int)ShopCategory.Dynamite);
        }
    }
    
    /// <summary>
    /// Uses the Boosts tab with the same item id, 200, that BuyShieldsMission's evaluator checks.
    /// </summary>
    private void OnShopTransitionEndSwitchToShield(bool res)
    {
        if (res && (MonoBehaviorSingletonGUI3D<ShopGUI>.Instance != null))
        {
            MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTab(ShopGUI.ShopTab.Boosts, 200);
        }
    }
    
    /// <summary>
    /// Boosts tab with id 201, matching the evaluator of BuyEarlyStartMission.
    /// </summary>
    private void OnShopTransitionEndSwitchToEarlyStart(bool res)
    {
        if (res && (MonoBehaviorSingletonGUI3D<ShopGUI>.Instance != null))
        {
            MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTab(ShopGUI.ShopTab.Boosts, 201);
        }
    }
    
    private void OnShopTransitionEndSwitchToSkullyMultiplier(bool res)
    {
        if (res && (MonoBehaviorSingletonGUI3D<ShopGUI>.Instance != null))
        {
            MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTab(ShopGUI.ShopTab.Upgrades, (int)ShopCategory.SkullyMultiplier);
        }
    }
    
    /// <summary>
    /// Leaves the choice of tab to ShopGUI instead of naming a category; the bucks variant below
    /// works the same way.
    /// </summary>
    private void OnShopTransitionEndSwitchToTabWithSomethingToBuyInSkullies(bool res)
    {
        if (res && (MonoBehaviorSingletonGUI3D<ShopGUI>.Instance != null))
        {
            MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTabWithSomethingToBuyInSkullies();
        }
    }
    
    private void OnShopTransitionEndSwitchToTabWithSomethingToBuyInBucks(bool res)
    {
        if (res && (MonoBehaviorSingletonGUI3D<ShopGUI>.Instance != null))
        {
            MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTabWithSomethingToBuyInBucks();
        }
    }
    
    /// <summary>
    /// Worlds tab at id 5001, the value DarkTunnelsEvaluator is built with.
    /// </summary>
    private void OnShopTransitionEndSwitchToDarkTunnels(bool res)
    {
        if (res && (MonoBehaviorSingletonGUI3D<ShopGUI>.Instance != null))
        {
            MonoBehaviorSingletonGUI3D<ShopGUI>.Instance.ShowTab(ShopGUI.ShopTab.Worlds, 5001);
        }
    }
    #endregion
	#endregion
	
	#region interstitial update
	/// <summary>
	/// Seconds of real time that Update waits for an ad request result before giving up.
	/// </summary>
	private const float TimeOut = 5f;
	/// <summary>
	/// Point balance from the last OnSuccess, kept until OnSpendSuccess credits it; zero when
	/// nothing is waiting to be credited.
	/// </summary>
	private int count;
	/// <summary>
	/// ConfigParams.PlaysCount as read in Start or at the last time MustShowInterstitial returned
	/// true.
	/// </summary>
	private int playsCount;
	/// <summary>
	/// True from the ad request until a success, a failure, a new incentive-state entry or the
	/// timeout clears it. Update checks it every frame.
	/// </summary>
	private bool waitingInterstitial = false;
	/// <summary>
	/// realtimeSinceStartup at the moment of the ad request, the start point for the TimeOut check.
	/// </summary>
	private float lastTime;
	/// <summary>
	/// Previous transition state. It starts empty, so the first entry never counts as coming from
	/// the Shop.
	/// </summary>
	private string lastState = string.Empty;

	/// <summary>
	/// Times out a pending ad request. After TimeOut seconds without an answer it detaches the
	/// request handlers, so a late result is ignored, and continues with GoNext passing true.
	/// </summary>
	void Update()
	{
        if (waitingInterstitial)
        {
			if (Time.realtimeSinceStartup - lastTime >= TimeOut)
			{
				waitingInterstitial = false;
				SolnoLioTapJoy.getFullScreenAdSucceeded -= OnFullScreenAdSucceeded;
				SolnoLioTapJoy.getFullScreenAdFailed -= OnFullScreenAdFailed;
				MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoNext", true);
			}
        }
    }
	#endregion
}
