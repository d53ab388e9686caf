/*
 * Fills a popup that summarizes a finished versus match between the local player and a friend.
 * Awake caches the GUI3DPopup on the same object. On each enable while that popup is showing,
 * OnEnable takes the match from the popup's first parameter, draws it, then removes it from
 * VersusMatchDataManager's finished matches. The winner is whoever has the lower end time, and the
 * vehicle icon and difficulty letter come from the versus entry the match refers to.
 */
using UnityEngine;

public class VersusFinishedMatchGUI : MonoBehaviour
{
    // Renderers
    public GUI3DButton bragButton;
    public GUI3DObject vehicleIcon;
    public GUI3DText difficultyText;
    public GUI3DObject friendFace;
    public GUI3DText friendName;
    public GUI3DText friendTime;
    public GUI3DText friendTries;
    public GUI3DObject playerFace;
    public GUI3DText playerName;
    public GUI3DText playerTime;
    public GUI3DText playerTries;
    public GUI3DText youWon;
    public GUI3DText youLost;
    
    //
    // Internals
    //
    private GUI3DPopup popup;
    /// <summary>
    /// Set in OnEnable from Params[0]; a value of another type there makes the cast throw.
    /// </summary>
    private VersusMultiplayerMatchData matchData;
    
    //
    // MONO
    //
    public void Awake()
    {
        popup = GetComponent<GUI3DPopup>();
    }
    public void OnEnable()
    {
        // Enabling while the popup is not showing leaves the previous contents untouched.
        if (popup.IsShowing)
        {
            matchData = (VersusMultiplayerMatchData)popup.Params[0];
            ShowMatchData();
            // Removal follows display so the match is shown once and then dropped from the
            // finished set.
            VersusMatchDataManager.RemoveFinishedMatch(matchData);
        }
    }
    private void ShowMatchData()
    {
        // Sender values fill the player fields below and receiver values fill the friend fields. A
        // strict less-than means a tie counts as a loss and hides the brag button.
        if (matchData.senderEndTimeMs < matchData.receiverEndTimeMs)
        {
            youWon.SetVisible(true);
            youLost.SetVisible(false);
            bragButton.SetVisible(true);
        }
        else
        {
            youWon.SetVisible(false);
            youLost.SetVisible(true);
            bragButton.SetVisible(false);
        }
        // Friend
        float result = matchData.receiverEndTimeMs / 1000f;
        friendTries.Text = matchData.receiverRetries.ToString() + " Attempts";
        friendTime.Text = string.Format("{0:0}:{1:00}.{2:00}",
            (int)(result / 60f),
            (int)(result % 60),
            (int)((result * 100) % 100));
        // Player
        result = matchData.senderEndTimeMs / 1000f;
        playerTries.Text = matchData.senderRetries.ToString() + " Attempts";
        playerTime.Text = string.Format("{0:0}:{1:00}.{2:00}",
            (int)(result / 60f),
            (int)(result % 60),
            (int)((result * 100) % 100));
        // Text
        VersusMultiplayerData socialData = MonoBehaviorSingleton<VersusListManager>.Instance.GetMultiplayerById(matchData.versusId);
        // When the versus id is not found, the vehicle icon and difficulty text keep whatever they
        // showed before.
        if (socialData != null)
        {
            vehicleIcon.ObjectSize = Vector2.zero;
            switch (socialData.track.vehicle)
            {
                // The plain vehicle type is shown with the slalom icon.
                case VehicleType.None:
                    vehicleIcon.RefreshMaterial("Mission_Icons", MissionIconFactory.GetSkinId(MissionIconType.Slalom));
                    break;
                case VehicleType.Jetpack:
                    vehicleIcon.RefreshMaterial("Mission_Icons", MissionIconFactory.GetSkinId(MissionIconType.Jetpack));
                    break;
                case VehicleType.Snowball:
                    vehicleIcon.RefreshMaterial("Mission_Icons", MissionIconFactory.GetSkinId(MissionIconType.Snowball));
                    break;
                case VehicleType.Snowmobile:
                    vehicleIcon.RefreshMaterial("Mission_Icons", MissionIconFactory.GetSkinId(MissionIconType.Snowmobile));
                    break;
                case VehicleType.Bird:
                    vehicleIcon.RefreshMaterial("Mission_Icons", MissionIconFactory.GetSkinId(MissionIconType.Bird));
                    break;
            }

            // Difficulty is reduced to a single letter; any other value leaves the previous text.
            switch (socialData.difficulty)
            {
                case DifficultyType.Easy:
                    difficultyText.Text = "E";
                    break;
                case DifficultyType.Normal:
                    difficultyText.Text = "N"; 
                    break;
                case DifficultyType.Hard:
                    difficultyText.Text = "H"; 
                    break;
            }
        }
    }
}
