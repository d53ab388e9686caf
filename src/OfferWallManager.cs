/*
 * Drives an offer-wall flow through the SolnoLioTapJoy singleton, using static handlers that
 * subscribe just before each asynchronous request and unsubscribe when its result arrives.
 * ShowOfferWall shows a Processing popup, then either opens the offers directly or, when not
 * connected but the network is reachable, connects first. Closing the offer-wall view queries the
 * point balance. A positive balance is dispatched as an earn event, spent, and added to the
 * player's hard cash. The pending amount is held in the static count between the get and spend
 * callbacks.
 */
using UnityEngine;


public class OfferWallManager
{
    public static void ShowOfferWall()
    {
        if (SolnoLioTapJoy.Instance.IsConnected)
        {
            GUI3DPopupManager.Instance.ShowPopup("Processing");
            ShowOffers();
        }
        else
        {
            // With no network reachability, no connect request is made and a localized NoInternet
            // error popup is shown instead.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                GUI3DPopupManager.Instance.ShowPopup("Processing");

                // Both handlers are attached before the request so that either outcome is caught,
                // and whichever of them fires removes both.
                SolnoLioTapJoy.connectCallSucceeded += OnConnectSuccess; 
                SolnoLioTapJoy.connectCallFailed += OnConnectFailed;
                
                SolnoLioTapJoy.Instance.RequestTapjoyConnect();
            }
            else
            {
                GUI3DPopupManager.Instance.ShowPopup("Error", GUI3DLocalization.Instance.GetText("Popups", "NoInternet", "!BAD_TEXT!"));
            }
        }
    }

    private static void OnConnectSuccess()
    {
        SolnoLioTapJoy.connectCallSucceeded -= OnConnectSuccess;
        SolnoLioTapJoy.connectCallFailed -= OnConnectFailed;

        ShowOffers();
    }

    private static void OnConnectFailed()
    {
        // Closes the Processing popup opened in ShowOfferWall before showing the error popup in
        // its place.
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);

        SolnoLioTapJoy.connectCallSucceeded -= OnConnectSuccess;
        SolnoLioTapJoy.connectCallFailed -= OnConnectFailed;

        GUI3DPopupManager.Instance.ShowPopup("Error", "An error has occurred.");
    }
    

    public static void ShowOffers()
    { 
        SolnoLioTapJoy.viewClosed += OnViewClosed;

        SolnoLioTapJoy.Instance.ShowOffers();
    }

    private static void OnViewClosed(TapjoyViewType obj)
    {
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);

        SolnoLioTapJoy.viewClosed -= OnViewClosed;

        // Only the offer-wall view leads on to the balance check; any other view type just closes
        // the popup and detaches.
        if(obj == TapjoyViewType.OFFERWALL_VIEW)
        {
            SpendTapPoints();
        }
    }
    
    public static void EarnReward()
    {
        // Unlike SpendTapPoints, this opens no Processing popup, though the later callbacks still
        // close the current popup.
        GetTapPoints();
    }

    public static void SpendTapPoints()
    {
        GUI3DPopupManager.Instance.ShowPopup("Processing");

        GetTapPoints();
    }

    private static void GetTapPoints()
    {
        SolnoLioTapJoy.getTapPointsSucceeded += OnSuccess;
        SolnoLioTapJoy.getTapPointsFailed += OnError;

        SolnoLioTapJoy.Instance.GetTapPoints();
    }

    private static void OnSuccess(int value)
    {
        SolnoLioTapJoy.getTapPointsSucceeded -= OnSuccess;
        SolnoLioTapJoy.getTapPointsFailed -= OnError;

        // Only a positive balance is granted; zero or less closes the popup with Cancel and ends
        // the flow. Example: a balance of 30 dispatches an earn event of 30, spends 30, and on
        // spend success adds 30 to PlayerHardCash.
        if(value > 0)
        {
            // Kept here because OnSpendSuccess grants this stored amount, not the value it is
            // called with.
            count = value;

            SolnoLioTapJoy.spendTapPointsSucceeded += OnSpendSuccess;
            SolnoLioTapJoy.spendTapPointsFailed += OnError;

            GameEventDispatcher.Dispatch(null, new OfferWallEarnCurrencyEvent(value));

            SolnoLioTapJoy.Instance.SpendTapPoints(value);
        }
        else
        {
            GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Cancel);
        }
    }

    static int count = 0;
    

    private static void OnSpendSuccess(int value)
    {
        SolnoLioTapJoy.spendTapPointsSucceeded -= OnSpendSuccess;
        SolnoLioTapJoy.spendTapPointsFailed -= OnError;

        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Cancel);

        // count is cleared after granting, so a second spend-success call adds nothing.
        if(count != 0)
        {
            GameDataBase<GameData>.Instance.PlayerHardCash += count;
            GUI3DPopupManager.Instance.ShowPopup("OfferWallReward", count);
			
			count = 0;
        }
    }
    
    /// <summary>
    /// Shared by get and spend failures, so it detaches all four handlers whichever stage failed.
    /// </summary>
    private static void OnError()
    {
        SolnoLioTapJoy.getTapPointsSucceeded -= OnSuccess;
        SolnoLioTapJoy.getTapPointsFailed -= OnError;
        SolnoLioTapJoy.spendTapPointsSucceeded -= OnSpendSuccess;
        SolnoLioTapJoy.spendTapPointsFailed -= OnError;

        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Cancel);
        GUI3DPopupManager.Instance.ShowPopup("Error", "An error has occurred.");
    }
}
