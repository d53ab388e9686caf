/*
 * Shows the won or lost title of the results screen and waits for Fire1 to move on. The next
 * transition depends on the game mode and on whether the race was won. In single player, a win
 * goes to the reward screen. When sending a new match, a win goes to the send-match screen. When
 * replying, a win posts the reply and then returns to the main menu. Any loss goes to the
 * try-again screen.
 */
using UnityEngine;

public class VersusResultScreen : MonoBehaviour
{
	public GUI3DText title;
	private bool waitingServer;
	
	public void OnEnable()
	{
		// The localization group is loaded before the lookups below. A key it lacks shows the
		// given fallback text.
		GUI3DLocalization.Instance.Load("VersusResultScreen");
		
		if (VersusManager.Instance.CurrentVersusWon)
		{
			title.SetText(GUI3DLocalization.Instance.GetText("VersusResultScreen", "TitleWon", "!BAD TEXT!"));
		}
		else
		{
			title.SetText(GUI3DLocalization.Instance.GetText("VersusResultScreen", "TitleLost", "!BAD TEXT!"));
		}
		
	}
	
	public void Update()
	{
		// Input is ignored while a reply is pending or any popup is open.
		if (!waitingServer && GUI3DPopupManager.Instance.CurrentPopup == null)
		{
			if (Input.GetButtonDown("Fire1"))
			{
				// Game modes not listed here leave the press without effect.
				switch (GameModeManager.GetMode())
				{
				case GameMode.VersusSinglePlayer:
					if (VersusManager.Instance.CurrentVersusWon)
					{
						GUI3DManager.Instance.ExecuteTransition("GoVersusReward");
					}
					else
					{
						GUI3DManager.Instance.ExecuteTransition("GoTryAgain");
					}
					break;
				case GameMode.VersusMultiplayerSendMatch:
				
					if (VersusManager.Instance.CurrentVersusWon)
					{
						GUI3DManager.Instance.ExecuteTransition("GoVersusMultiplayerSendMatch");
					}
					else
					{
						GUI3DManager.Instance.ExecuteTransition("GoTryAgain");
					}
					break;
				
				case GameMode.VersusMultiplayerReplyMatch:
				
					if (VersusManager.Instance.CurrentVersusWon)
					{
						SendMatchReplyToServer();
					}
					else
					{
						GUI3DManager.Instance.ExecuteTransition("GoTryAgain");
					}
					break;
				}			
			}
		}
	}	
	
	private void SendMatchReplyToServer()
	{
		// Checks only device reachability. A server failure arrives later through
		// OnSendMatchReplyResponse.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			GUI3DPopupManager.Instance.ShowPopup("Processing");
			// Set before the request so that Fire1 and duplicate sends are blocked until the
			// response arrives.
			waitingServer = true;
			VersusMatchDataManager.SendMatchReplyToServer(VersusManager.Instance.CurrentVersusMultiplayer.matchData, OnSendMatchReplyResponse);
		}
		else
		{
			 // Not Reachable
			GUI3DPopupManager.Instance.ShowPopup("ErrorRetry", "No internet available, you need internet access to reply the match.", "No Internet", OnNoInternetPopupClose);
		}
	}
	
	private void OnSendMatchReplyResponse(bool res)
	{
		if (waitingServer)
		{
			// Closes the Processing popup before the result is acted on. Responses arriving with
			// no pending reply are ignored above.
			GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);

			waitingServer = false;
			
			if (res)
			{
				 // back to the main menu
				GUI3DManager.Instance.ExecuteTransition("LoadMainMenu");
			}
			else
			{
				// This popup has no retry callback, unlike the offline one. Once it is closed,
				// Fire1 with a won reply sends again.
				GUI3DPopupManager.Instance.ShowPopup("Error", "No internet available, you need internet access to send the match.", "No Internet");
			}
		}
	}
	
	private void OnNoInternetPopupClose(GUI3DPopupManager.PopupResult result)
	{
		// Yes on the ErrorRetry popup repeats the reachability check and the send. Any other
		// result abandons the reply and goes to the main menu.
		if (result == GUI3DPopupManager.PopupResult.Yes)
		{
			SendMatchReplyToServer();
		}
		else
		{
			GUI3DManager.Instance.ExecuteTransition("LoadMainMenu");
		}
	}
}
