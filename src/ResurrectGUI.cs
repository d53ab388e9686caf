/*
 * Runs the resurrect offer after a death. A countdown bar runs while no popup is open. Clicking
 * pays hard cash to resurrect, or offers to buy more. The run ends when time runs out or the
 * player skips.
 */
using UnityEngine;

public class ResurrectGUI : MonoBehaviour {
    /// <summary>
    /// A resurrect click counts only after the countdown has run this long. For example, with Timer
    /// 3 the click is accepted once timer drops below 2.75.
    /// </summary>
    const float IGNORE_CLICK_RESURRECT_TIME = 0.25f;
    /// <summary>
    /// Tap-to-continue counts only after the countdown has run 1 s, meaning timer below 2.0 when
    /// Timer is 3.
    /// </summary>
    const float IGNORE_CLICK_SKIP_TIME = 1.0f;

    public GUI3DButton Button;
    public GUI3DButton ClickToContinue;
    public GUI3DText ResurrectCost;
    public GUI3DProgressBar TimeBar;
    public float Timer = 3f;

    float timer;
	bool resurrecting;

    public void OnEnable() {
        Button.ClickEvent += this.OnClick;
        ClickToContinue.ReleaseEvent += this.OnReleaseClickToContinue;

        ResurrectCost.Text = CharHelper.GetAvatar().inventory.GetResurrectCost().ToString();
        timer = Timer;
        // Progress is a 0-100 integer. It starts full.
        TimeBar.Progress = 100;
		resurrecting = false;
    }

    public void Update() {
		// The countdown stops while a popup is open or a resurrect is underway, so the
		// not-enough-money and processing popups do not use up time.
		if(!resurrecting && GUI3DPopupManager.Instance.CurrentPopup == null) {
			timer -= MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime;
			if (Input.GetKeyDown(KeyCode.JoystickButton0)) {
				// Joystick button 0 acts like a resurrect click, with a zero position.
				Button.OnClick(Vector3.zero);
			} else if (timer <= 0.0f || Input.GetKeyDown(KeyCode.JoystickButton1)) {
				MonoBehaviorSingleton<GameLogic>.Instance.EndGameNoResurrect();
				// The timer is reset after ending the game, so another end call would need the
				// full Timer to run out again.
				timer = Timer;
			} else {
				// Progress follows the remaining fraction. For example, 1.5 s left of 3 gives
				// (int)(100*0.5) = 50.
				TimeBar.Progress = (int)(100 * (timer / Timer));
			}
		}
    }

    public void OnDisable() {
        Button.ClickEvent -= this.OnClick;
        ClickToContinue.ReleaseEvent -= this.OnReleaseClickToContinue;
    }

    private void OnClick(GUI3DOnClickEvent evt) {
        // Clicks that arrive too soon after the offer appears are ignored.
        if (timer < Timer - IGNORE_CLICK_RESURRECT_TIME) {
            int cost = CharHelper.GetAvatar().inventory.GetResurrectCost();
            // With enough cash, resurrecting is set first so Update stops counting down before
            // Resurrect runs.
            if (PlayerAccount.GameData.PlayerHardCash >= cost) {
				resurrecting = true;
                MonoBehaviorSingleton<GameLogic>.Instance.Resurrect();
            } else {
                // The countdown restarts in full, so the player is not penalised for the time
                // spent reading the purchase popup.
                timer = Timer;
                TimeBar.Progress = 100;

                string text = string.Empty;
                // Shop item 2000 supplies the pack size and price shown in the buy prompt. The
                // code casts it to MarketItemInfo.
                ItemInfo item = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(2000);
                MarketItemInfo marketItem = (MarketItemInfo)item;
                // When online the prompt shows the pack count and local price. When offline it
                // shows only the pack count.
                if (Application.internetReachability !=  NetworkReachability.NotReachable) {
                    text = GUI3DLocalization.Instance.GetText("Popups", "BuySomeFor", "!BAD_TEXT!");
                    text = string.Format(text, marketItem.PackCount, marketItem.LocalCurrencyPrice);
                } else {
                    text = GUI3DLocalization.Instance.GetText("Popups", "BuySomeOnStore", "!BAD_TEXT!");
                    text = string.Format(text, marketItem.PackCount);
                }
                GUI3DPopupManager.Instance.ShowPopup("NotEnoughForResurrect", text, OnCloseNotEnoughMoney);
            }
        }
    }

    private void OnPurchase(ShopBase<Shop>.PurchaseResult res, string error) {
        // The "Processing" popup opened before the purchase is the current popup here, so it is
        // closed first.
        GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);
        if (res == ShopBase<Shop>.PurchaseResult.Success) {
            MonoBehaviorSingleton<GameLogic>.Instance.Resurrect();
        } else {
            timer = Timer;
            TimeBar.Progress = 100;
            // The popup always shows this fixed message, whatever error text was passed in.
            error = "The operation could not be completed";
            GUI3DPopupManager.Instance.ShowPopup("Error", error, "Error");
        }
    }

    private void OnReleaseClickToContinue(GUI3DOnReleaseEvent evt) {
        if (timer < Timer - IGNORE_CLICK_SKIP_TIME) {
            // Setting timer to 0 makes the next Update call EndGameNoResurrect.
            timer = 0.0f;
        }
    }

    private void OnCloseNotEnoughMoney(GUI3DPopupManager.PopupResult result) {
        if (result == GUI3DPopupManager.PopupResult.Yes) {
			
			// When online, a purchase of item 2000 starts, with OnPurchase as its callback. When
			// offline, the player is sent to the hard-cash shop screen instead.
			if(Application.internetReachability !=  NetworkReachability.NotReachable) {
            	timer = Timer;
	            TimeBar.Progress = 100;
	            GUI3DPopupManager.Instance.ShowPopup("Processing");
	            MonoBehaviorSingletonCreate<Shop>.Instance.Purchase(2000, new ShopBase<Shop>.OnPurchase(this.OnPurchase));
			} else {
				MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoHardCashShop");
			}
        }
    }

}
