/*
 * Screen for starting a versus race: the player picks a friend, a difficulty and a vehicle, then
 * presses Race. Difficulty and vehicle act as radio groups, where SetDifficulty and SetVehicle
 * store the choice and give only the matching button the selected skin. Awake subscribes every
 * handler and hides the controls, showing the comingSoon object instead. Each enable resets the
 * choices. Update also drains a queue of finished matches, opening a VersusFinishedMatch popup for
 * one match whenever no popup is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class VersusMultiplayerGUI : MonoBehaviour
{
    public GUI3D gui3d;            // The GUI parent
    public GUI3DButton friendSelector;
    public GUI3DText friendName;            
    public GUI3DObject friendFace;
    
    public GUI3DButton buttonEasy;
    public GUI3DButton buttonNormal;
    public GUI3DButton buttonHard;
    public GUI3DButton buttonSnowboard;
    public GUI3DButton buttonSnowmobile;
    public GUI3DButton buttonJetpack;
    public GUI3DButton buttonRace;
    
    public GUI3DObject comingSoon;

    //
    // PRIVATE
    //
    private DifficultyType selectedDifficulty;
    private VehicleType selectedVehicle;
    private SocialUserFriend selectedFriend;
    /// <summary>
    /// FIFO queue: OnGetMatchesResponse appends, and ShowNextFinishedMatch takes the entry at index
    /// 0.
    /// </summary>
    private List<VersusMultiplayerMatchData> finishedMatches = new List<VersusMultiplayerMatchData>();
    
    //
    // MONO
    //
    public void Awake()
    {
        friendSelector.ClickEvent += OnFriendSelectorClick;

        buttonEasy.ClickEvent += OnEasyClick;
        buttonNormal.ClickEvent += OnNormalClick;
        buttonHard.ClickEvent += OnHardClick;
        buttonSnowboard.ClickEvent += OnSnowboardClick;
        buttonSnowmobile.ClickEvent += OnSnowmobileClick;
        buttonJetpack.ClickEvent += OnJetpackClick;

        buttonRace.ClickEvent += OnRaceClick;

        // Applies the fields' default enum values so every button has a skin before the first
        // OnEnable replaces them.
        SetVehicle(selectedVehicle);
        SetDifficulty(selectedDifficulty);

        // Hides every selection button and the Race button and shows comingSoon until ShowControls
        // is called.
        HideControls();
    }
    public void OnEnable()
    {
        // Each enable starts from snowboard, Easy and no friend, so a Race click does nothing
        // until a friend is chosen.
        SetVehicle(VehicleType.None);
        SetDifficulty(DifficultyType.Easy);
        selectedFriend = null;
        friendName.Text = "Select Friend";
    }
    private void OnGetMatchesResponse(bool res, VersusMultiplayerMatchData[] pendingMatches, VersusMultiplayerMatchData[] finishedMatches)
    {
        // Push to the list
        if(finishedMatches.Length>0)
            this.finishedMatches.AddRange(finishedMatches);
    }
    private void ShowNextFinishedMatch()
    {
        var matchData = finishedMatches[0];
        // Removes the entry just read, so each match gets one popup.
        finishedMatches.Remove(matchData);
        // The match is passed as the popup's first parameter, which VersusFinishedMatchGUI reads
        // from Params[0] when enabled.
        GUI3DPopupManager.Instance.ShowPopup("VersusFinishedMatch",matchData);
    }
    
    //
    // HELPER
    //
    private void ShowControls()
    {
        friendSelector.gameObject.SetActive(true);

        buttonEasy.gameObject.SetActive(true);
        buttonNormal.gameObject.SetActive(true);
        buttonHard.gameObject.SetActive(true);
        buttonSnowboard.gameObject.SetActive(true);
        buttonSnowmobile.gameObject.SetActive(true);
        buttonJetpack.gameObject.SetActive(true);
        buttonRace.gameObject.SetActive(true);

        comingSoon.gameObject.SetActive(false);
    }
    private void HideControls()
    {
        friendSelector.gameObject.SetActive(false);

        buttonEasy.gameObject.SetActive(false);
        buttonNormal.gameObject.SetActive(false);
        buttonHard.gameObject.SetActive(false);
        buttonSnowboard.gameObject.SetActive(false);
        buttonSnowmobile.gameObject.SetActive(false);
        buttonJetpack.gameObject.SetActive(false);
        buttonRace.gameObject.SetActive(false);

        comingSoon.gameObject.SetActive(true);
    }
    
    //
    // HANDLERS
    //
    private void OnFriendSelectorClick(GUI3DOnClickEvent evt)
    {
        // Every click selects a fixed friend record with these values and shows its name.
        selectedFriend = new SocialUserFriend();
        selectedFriend.Name = "John Doe";
        selectedFriend.Id = "1337";
        selectedFriend.Picture = string.Empty;
        friendName.Text = selectedFriend.Name;
    }
    private void OnEasyClick(GUI3DOnClickEvent evt)
    {
        SetDifficulty(DifficultyType.Easy);
    }
    private void OnNormalClick(GUI3DOnClickEvent evt)
    {        
        SetDifficulty(DifficultyType.Normal);
    }
    private void OnHardClick(GUI3DOnClickEvent evt)
    {        
        SetDifficulty(DifficultyType.Hard);
    }
    private void OnSnowboardClick(GUI3DOnClickEvent evt)
    {
        // The snowboard button stands for VehicleType.None.
        SetVehicle(VehicleType.None);
    }
    private void OnSnowmobileClick(GUI3DOnClickEvent evt)
    {
        SetVehicle(VehicleType.Snowmobile);
    }
    private void OnJetpackClick(GUI3DOnClickEvent evt)
    {
        SetVehicle(VehicleType.Jetpack);
    }
    private void SetDifficulty(DifficultyType diff)
    {
        selectedDifficulty = diff;
        
        // Exactly one button in the group matches diff and gets the selected skin; the others get
        // the unselected one.
        SetButtonSelectedImage(buttonEasy, diff == DifficultyType.Easy);
        SetButtonSelectedImage(buttonNormal, diff == DifficultyType.Normal);
        SetButtonSelectedImage(buttonHard, diff == DifficultyType.Hard);
    }
    private void SetVehicle(VehicleType vehicle)
    {
        selectedVehicle = vehicle;

        SetButtonSelectedImage(buttonSnowboard, vehicle == VehicleType.None);
        SetButtonSelectedImage(buttonSnowmobile, vehicle == VehicleType.Snowmobile);
        SetButtonSelectedImage(buttonJetpack, vehicle == VehicleType.Jetpack);
    }
    private void SetButtonSelectedImage(GUI3DButton button, bool selected)
    {
        // Selected buttons use the "Background_Hard" skin and unselected ones use
        // "Background_Nightmare".
        if (selected)
            button.RefreshMaterial("Mission_Icons", "Background_Hard");
        else
            button.RefreshMaterial("Mission_Icons", "Background_Nightmare");
    }
    private void OnRaceClick(GUI3DOnClickEvent evt)
    {        
        // Nothing happens without a friend, or when no versus entry matches the chosen vehicle and
        // difficulty.
        if (selectedFriend != null)
        {
            VersusMultiplayerData socialData = MonoBehaviorSingleton<VersusListManager>.Instance.GetMultiplayerByVehicleAndDifficulty(selectedVehicle, selectedDifficulty);
            if (socialData != null)
            {
                LevelStartPreferences.SelectVersusMultiplayerSendMatch(socialData, selectedFriend);
                // Music fades over 0.35 s while the "LoadInGame" transition starts.
                MonoBehaviorSingleton<MainMenuMusicMgr>.Instance.FadeOut(0.35f);
                MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("LoadInGame");
            }
        }
    }
    public void Update()
    {
        // At most one popup per frame and only while none is open, so queued matches appear one
        // after another as each popup closes.
        if(finishedMatches.Count>0 && GUI3DPopupManager.Instance.CurrentPopup == null)
        {
            ShowNextFinishedMatch();
        }
    }
}
