/*
 * Registers the main-menu incentives and, once the transition manager reaches the Incentives
 * state, shows them one after another before moving on to the main menu. Awake builds the
 * incentive list, including a daily-reward manager shared by an evaluator and a popup. Update runs
 * the first check only once. OnClose either follows the chosen incentive's transition or loops
 * back for the next incentive until none remain, then runs GoMainMenu.
 */
using UnityEngine;

public class MainMenuIncentives : MonoBehaviour
{
    [HideInInspector]
    public string IncentivesState = "Incentives";
    /// <summary>
    /// Created and initialised in Awake. The same instance goes to DailyRewardEvaluator and into
    /// the DailyReward popup's parameters, so both work on one reward state.
    /// </summary>
    private DailyRewardMgr dailyRewardManager;

	/// <summary>
	/// Cleared after the first check, so the Update logic runs once for this component even if the
	/// Incentives state is entered again.
	/// </summary>
	private bool firstUpdate = true;
	
    void Awake()
    {
        dailyRewardManager = new DailyRewardMgr();
        // Initialised before any incentive receives the manager.
        dailyRewardManager.InitDailyReward();
        
        // Its evaluator is TapjoyRewardEvaluator, which credits pending offer-wall earnings at the
        // moment it is evaluated.
        IncentivesManager.AddIncentive(new Incentive("OfferWallReward",
                                                     null,
                                                     0,
                                                     0,
                                                     0,
                                                     0,
                                                     "GettingReward",
                                                     null,
                                                     null,
                                                     0,
                                                     true,
                                                     new TapjoyRewardEvaluator(),
                                                     null));
        
        IncentivesManager.AddIncentive(new Incentive("DailyReward",
                                                     null,
                                                     1,
                                                     0,
                                                     1,
                                                     0,
                                                     "DailyReward",
                                                     null,
                                                     null,
                                                     0,
                                                     true,
                                                     new DailyRewardEvaluator(dailyRewardManager),
                                                     new object[1] { dailyRewardManager }));
        
        IncentivesManager.AddIncentive(new Incentive("RateUs",
                                                     null,
                                                     2,
                                                     0,
                                                     1,
                                                     0,
                                                     "RateUs",
                                                     null,
                                                     null,
                                                     0,
                                                     true,
                                                     new RateUsEvaluator(5,
                                                                         1,
                                                                         1),
                                                     null));
        
        // NewMob is registered only when startup info exists with a current mob. That mob object
        // becomes the popup parameter, and "GoMob" follows it.
        if ((StartupInfoManager.StartupInfo != null) && (StartupInfoManager.StartupInfo.mobCurrent != null))
        {
            IncentivesManager.AddIncentive(new Incentive("NewMob",
                                                         null,
                                                         4,
                                                         10,
                                                         0,
                                                         0,
                                                         "NewMobAvailable",
                                                         null,
                                                         null,
                                                         0,
                                                         true,
                                                         new NewMobAvailableEvaluator(),
                                                         new object[1] { StartupInfoManager.StartupInfo.mobCurrent },
                                                         "GoMob"));
        }
    }

    void Update()
    {
        // Polls each frame until the current state equals IncentivesState, then makes the first
        // incentive decision once.
        if (firstUpdate && (MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState == IncentivesState))
        {
            if (IncentivesManager.CheckForIncentive())
            {
                IncentivesManager.ShowCurrentIncentive(OnClose);
            }
            else
            {
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMainMenu", false);
            }
            firstUpdate = false;
        }
    }
    
    /// <summary>
    /// A Success close on an incentive with a transition runs that transition. Any other close
    /// checks for a further incentive, so several popups can follow one another until
    /// CheckForIncentive returns false and GoMainMenu runs.
    /// </summary>
    private void OnClose(GUI3DPopupManager.PopupResult res)
    {
        if (res == GUI3DPopupManager.PopupResult.Success && (IncentivesManager.LastIncentive != null) && (IncentivesManager.LastIncentive.TransitionToExecute != null))
        {
            // GoMob is run as two transitions, first GoMainMenu and then GoMob with true, and the
            // incentive's end callback is not used.
            if (IncentivesManager.LastIncentive.TransitionToExecute == "GoMob")
            {
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMainMenu", false);
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMob", true);
            }
            else
            {
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition(IncentivesManager.LastIncentive.TransitionToExecute, IncentivesManager.LastIncentive.TransitionEndCallback, false);
            }
        }
        else if (IncentivesManager.CheckForIncentive())
        {
            IncentivesManager.ShowCurrentIncentive(OnClose);
        }
        else
        {
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoMainMenu", false);
        }
    }
}
