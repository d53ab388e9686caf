/*
 * Shows a match a friend sent that awaits the player's reply, and lets the player start the reply
 * race. SetData stores the match and draws the sender's attempts and time, plus the vehicle icon
 * and difficulty letter from the versus entry the match refers to. The Play button closes the
 * current popup with Yes, registers the reply match, fades the menu music and loads the game.
 */
using UnityEngine;

public class VersusPendingMatchGUI : MonoBehaviour
{
    public GUI3DObject friendFace;
    public GUI3DText friendName;
    public GUI3DText retries;
    public GUI3DText time;
    
    public GUI3DObject vehicleIcon;
    public GUI3DText difficultyText;

    public GUI3DButton playButton;

    //
    // PRIVATE
    //
    private VersusMultiplayerMatchData matchData;

    //
    // MONO
    //
    public void Awake()
    {
        playButton.ClickEvent += OnPlayClick;
    }
    public void SetData(VersusMultiplayerMatchData matchData)
    {
        // Stored before the lookup, so Play works even when the versus entry is missing.
        this.matchData = matchData;
        VersusMultiplayerData socialData = MonoBehaviorSingleton<VersusListManager>.Instance.GetMultiplayerById(matchData.versusId);
        // A missing versus entry leaves every text and the icon unchanged.
        if (socialData != null)
        {
            retries.Text = matchData.senderRetries.ToString() + " Attempts";
            // Milliseconds to seconds, so 83456 ms displays as "1:23.45" (minutes, whole seconds,
            // hundredths).
            float result = matchData.senderEndTimeMs / 1000f;
            time.Text = string.Format("{0:0}:{1:00}.{2:00}",
                (int)(result / 60f),
                (int)(result % 60),
                (int)((result * 100) % 100));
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

            // Difficulty is shown as one letter; other values keep the previous text.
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
    private void OnPlayClick(GUI3DOnClickEvent evt)
    {
        // Clicks before SetData do nothing.
        if (matchData != null)
        {
            // The popup is closed before the level selection and scene transition start.
            GUI3DPopupManager.Instance.CloseCurrentPopup(GUI3DPopupManager.PopupResult.Yes);
            LevelStartPreferences.SelectVersusMultiplayerReplyMatch(matchData);
            MonoBehaviorSingleton<MainMenuMusicMgr>.Instance.FadeOut(0.35f);
            MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("LoadInGame");
        }
    }
}
