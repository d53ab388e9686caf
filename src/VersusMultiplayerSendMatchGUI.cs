/*
 * Asks the player whether to send the just-finished race to the server as a match challenge. On
 * enable it shows the sender's race time. Yes checks reachability, shows a Processing popup and
 * sends the match data, going to the main menu on success. No goes to the try-again screen.
 * waitingServer blocks both buttons from the send until the response arrives.
 */
using UnityEngine;

public class VersusMultiplayerSendMatchGUI : MonoBehaviour
{
	public GUI3DText timeText;
	public GUI3DObject friendImage;
	public GUI3DObject noFriendImage;
	
	public GUI3DButton buttonYes;
	public GUI3DButton buttonNo;
	
	private bool waitingServer;
		
	public void Awake()
	{
		buttonYes.ClickEvent += OnButtonYesClick;
		buttonNo.ClickEvent += OnButtonNoClick;
	}
	
	public void OnEnable()
	{
		if (GameModeManager.GetMode() == GameMode.VersusMultiplayerSendMatch)
		{
			if (VersusManager.Instance.CurrentVersusFinished)
			{
				// senderEndTimeMs is in milliseconds. For example, 83456 gives 83.456 s, which
				// formats as minutes 1, seconds 23 and hundredths 45, shown as 1:23.45. In other
				// modes, or before the race ends, the text keeps whatever it held.
				float totalRaceTimeInSeconds = VersusManager.Instance.CurrentVersusMultiplayer.matchData.senderEndTimeMs * 0.001f; // ms to s
				timeText.Text = string.Format("{0:0}:{1:00}.{2:00}", (int) (totalRaceTimeInSeconds / 60.0f), (int) (totalRaceTimeInSeconds % 60), (int) (totalRaceTimeInSeconds * 100 % 100));
			}
		}
	}
	
	private void OnButtonYesClick(GUI3DOnClickEvent evt)
	{
		if (waitingServer)
		{
			return;
		}
		
		SendMatchToServer();
	}
	
	private void SendMatchToServer()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			GUI3DPopupManager.Instance.ShowPopup("Processing");
			// Set before the request so that further presses are ignored until OnSendMatchResponse
			// runs.
			waitingServer = true;
			VersusMatchDataManager.SendMatchToServer(VersusManager.Instance.CurrentVersusMultiplayer.matchData, OnSendMatchResponse);
		}
		else
		{
			 // Not Reachable
			GUI3DPopupManager.Instance.ShowPopup("Error", "No internet available, you need internet access to send the match.", "No Internet");
		}
	}
	
	private void OnSendMatchResponse(bool res)
	{
		// A response that arrives when no send is pending is ignored. The Processing popup is
		// closed before the result is acted on.
		if (waitingServer)
		{
			GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.No);

			waitingServer = false;
			
			if (res)
			{
				 // back to the main menu
				GUI3DManager.Instance.ExecuteTransition("LoadMainMenu");
			}
			else
			{
				// A false result shows the same error popup as the offline branch. The player
				// stays here and can press Yes again.
				GUI3DPopupManager.Instance.ShowPopup("Error", "No internet available, you need internet access to send the match.", "No Internet");
			}
		}
	}
	
	private void OnButtonNoClick(GUI3DOnClickEvent evt)
	{
		if (waitingServer)
		{
			return;
		}
		
		GUI3DManager.Instance.ExecuteTransition("GoVersusTryAgain");
	}
}
