/*
 * Screen for picking a single-player versus stage and starting its race. On enable it opens the
 * stage saved in the player's game data and shows the stage number, the opponent ghosts, the
 * weather and vehicle icons, and the unlock requirement. The next and previous buttons step
 * through the stage list. Race works only when the requirement is met and the stage is at most one
 * past the saved stage. Inside a game it resets the current session behind a fade; otherwise it
 * loads the game.
 */
using UnityEngine;

/// <summary>
/// This class is the main class for the Versus SinglePlayer GUI
/// </summary>
public class VersusSinglePlayerGUI : MonoBehaviour
{
	public GUI3DObject[] ghosts1;
	public GUI3DObject[] ghosts2;
	public GUI3DObject[] ghosts3;
	public GameObject weather;
	public GUI3DObject weatherIcon;
	public GameObject vehicle;
	public GUI3DObject vehicleIcon;
	public GUI3DText stageText;
	public GUI3DText requirementsText;
	public GUI3DButton nextStageButton;
	public GUI3DButton prevStageButton;
	public GUI3DButton raceButton;

    public Color requirementsValidColor = new Color32(69, 255, 10, 255);
    public Color requirementsInvalidColor = new Color32(255, 0, 0, 255);

	VersusSinglePlayerData versusData;
	VersusSinglePlayerData[] allVersus;
	int versusIndex;

    public void OnEnable()
	{
		nextStageButton.ReleaseEvent += OnNextStage;
		prevStageButton.ReleaseEvent += OnPrevStage;
		raceButton.ReleaseEvent += OnRace;

		// The saved stage index is clamped to the list, so a saved index of 12 with 10 stages
		// opens stage index 9.
		allVersus = MonoBehaviorSingleton<VersusListManager>.Instance.singlePlayerVersus;
		versusIndex = PlayerAccount.GameData.VersusSinglePlayerStage;
		versusIndex = Mathf.Clamp(versusIndex, 0, allVersus.Length - 1);
		versusData = allVersus[versusIndex];
		UpdateVersus();
	}
	
	public void OnDisable()
	{
		nextStageButton.ReleaseEvent -= OnNextStage;
		prevStageButton.ReleaseEvent -= OnPrevStage;
		raceButton.ReleaseEvent -= OnRace;
	}
	
	/// <summary>
	/// Rebuilds every stage widget from versusData, and is called on enable and after each stage
	/// change.
	/// </summary>
	void UpdateVersus()
	{
		stageText.Text = "STAGE "+versusData.stageNumber;
        
		HideGhosts(ghosts1);
		HideGhosts(ghosts2);
		HideGhosts(ghosts3);

		// Picks the ghost layout by opponent count. Counts of 3 or more use the third layout and
		// show only the first three ghosts, and a count of 0 leaves all the ghosts hidden.
		if(versusData.ghosts.Length == 1)
		{
			ShowGhosts(ghosts1);
		}
		else if(versusData.ghosts.Length == 2)
		{
			ShowGhosts(ghosts2);
		}
		else if(versusData.ghosts.Length >= 3)
		{
			ShowGhosts(ghosts3);
		}
		requirementsText.Text = GetRequirementText(versusData.requirements.requirement, versusData.requirements.value);
		// The requirement text turns green when the requirement is met and red otherwise.
		if(ValidateRequirements(versusData))
		{
			requirementsText.Color = requirementsValidColor;
		}
		else
		{
			requirementsText.Color = requirementsInvalidColor;
		}
		requirementsText.RefreshText();

		// Race needs the requirement to be met and the stage to be unlocked; locked stages can
		// still be browsed.
		raceButton.SetEnable(ValidateRequirements(versusData) && ValidateStageAvailable(versusData));

		
		weatherIcon.ObjectSize = Vector2.zero;
		switch(versusData.track.weather)
		{
			case WeatherType.None:
				weatherIcon.RefreshMaterial("Mission_Icons", MissionIconFactory.GetSkinId(MissionIconType.Sun));
				break;
			case WeatherType.Blizzard:
				weatherIcon.RefreshMaterial("Mission_Icons", MissionIconFactory.GetSkinId(MissionIconType.Blizzard));
				break;
			case WeatherType.Lightning:
				weatherIcon.RefreshMaterial("Mission_Icons", MissionIconFactory.GetSkinId(MissionIconType.Lightning));
				break;
			case WeatherType.Meteor:
				weatherIcon.RefreshMaterial("Mission_Icons", MissionIconFactory.GetSkinId(MissionIconType.Meteor));
				break;
		}
		
		vehicleIcon.ObjectSize = Vector2.zero;
		switch(versusData.track.vehicle)
		{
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

		// The stage buttons are disabled at each end of the list, and the click handlers check the
		// same bounds.
		nextStageButton.SetEnable(versusIndex+1 < allVersus.Length);
		prevStageButton.SetEnable(versusIndex > 0);
	}

	private static string GetRequirementText(VersusRequirementType requirement, int value)
	{
		switch(requirement)
		{
			case VersusRequirementType.PlayerLevel:
				return string.Format("Requires Level {0}", value);
			case VersusRequirementType.SnowballLevel:
				return string.Format("Requires Snowball Level {0}", value);
			case VersusRequirementType.JetpackLevel:
				return string.Format("Requires Jetpack Level {0}", value);
			case VersusRequirementType.SnowmobileLevel:
				return string.Format("Requires Snowmobile Level {0}", value);
			case VersusRequirementType.MagnetLevel:
				return string.Format("Requires Magnet Level {0}", value);
			case VersusRequirementType.LuckLevel:
				return string.Format("Requires Luck Level {0}", value);
			case VersusRequirementType.WarpDriveLevel:
				return string.Format("Requires Warp Drive Level {0}", value);
		}

		// Requirement types not handled by the switch show no text.
		return string.Empty;
	}

	private static bool ValidateStageAvailable(VersusSinglePlayerData versusData)
	{
		// Allows stages up to one past the saved stage value, so with a saved value of 4, stages
		// numbered up to 5 can be raced.
		return versusData.stageNumber <= PlayerAccount.GameData.VersusSinglePlayerStage + 1;
	}

	/// <summary>
	/// Each equipment requirement compares the upgrade count of one shop item, looked up by a fixed
	/// id, with the required value. Types not handled by the switch always pass.
	/// </summary>
	private static bool ValidateRequirements(VersusSinglePlayerData versusData)
	{
	    var requirementType = versusData.requirements.requirement;

		var value = versusData.requirements.value;
		
		switch (requirementType) {
			case VersusRequirementType.PlayerLevel:
				return PlayerAccount.GameData.Level >= value;
			case VersusRequirementType.SnowballLevel:
				return MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(103).Upgrades >= value;
			case VersusRequirementType.JetpackLevel:
				return MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(101).Upgrades >= value;
			case VersusRequirementType.SnowmobileLevel:
				return MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(104).Upgrades >= value;
			case VersusRequirementType.MagnetLevel:
				return MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(106).Upgrades >= value;
			case VersusRequirementType.LuckLevel:
				return MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(108).Upgrades >= value;
			case VersusRequirementType.WarpDriveLevel:
				return MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(105).Upgrades >= value;
		}
		
		return true;
	}

	
	void HideGhosts(GUI3DObject[] images)
	{
		for(int i=0; i<images.Length; ++i)
		{
			images[i].SetVisible(false);
		}
	}

	private void ShowGhosts(GUI3DObject[] images)
	{
		if(versusData.ghosts.Length > 0 && images.Length > 0) UpdateGhost(images[0], versusData.ghosts[0]);
		if(versusData.ghosts.Length > 1 && images.Length > 1) UpdateGhost(images[1], versusData.ghosts[1]);
		if(versusData.ghosts.Length > 2 && images.Length > 2) UpdateGhost(images[2], versusData.ghosts[2]);
    }

	/// <summary>
	/// A null ghost hides its image. If the shop item or its skin is not found, the image stays
	/// visible and keeps its current material.
	/// </summary>
	void UpdateGhost(GUI3DObject image, GhostAvatarDescription ghost)
	{
		if(ghost != null)
		{
			image.SetVisible(true);
			image.ObjectSize = Vector2.zero;

			ItemInfo info = MonoBehaviorSingletonCreate<Shop>.Instance.GetItem(ghost.characterId);
			if(info != null)
			{
				GUI3DSkin skin = GUI3DGlobalParameters.Instance.GetSkin(info.PictureGroup, info.PictureName);
				if(skin != null)
				{
					image.RefreshMaterial((GUI3DSkinType)(skin.id));
				}
			}
		}
		else
		{
			image.SetVisible(false);
		}
	}
	
	void OnNextStage(GUI3DOnReleaseEvent evt)
	{
		if(versusIndex+1 < allVersus.Length)
		{
			versusIndex++;
			versusData = allVersus[versusIndex];
			UpdateVersus();
		}
	}
	
	void OnPrevStage(GUI3DOnReleaseEvent evt)
	{
		if(versusIndex > 0)
		{
			versusIndex--;
			versusData = allVersus[versusIndex];
			UpdateVersus();
		}
	}
	
	void OnRace(GUI3DOnReleaseEvent evt)
	{
		// Checks the same conditions that enable the race button before starting.
		if(ValidateRequirements(versusData) && ValidateStageAvailable(versusData))
		{
			// Already in the game scene, the stage is set, the screen changes to the HUD, and the
			// game is reset behind a 0.3 s white fade. Otherwise the menu music fades out and the
			// game scene loads.
			if (SceneUtils.IsCurrentSceneInGame())
			{
				LevelStartPreferences.SelectVersusSinglerPlayer(versusData);
				GUI3DManager.Instance.ExecuteTransition("GoHud");
				
				CameraFade.Instance.alphaColor = Color.white;
				CameraFade.Instance.FadeOut(0.3f, OnFadeOutCompleteReset);
			}
			else
			{
				LevelStartPreferences.SelectVersusSinglerPlayer(versusData);
				MainMenuMusicMgr.Instance.FadeOut(0.35f);
				GUI3DManager.Instance.ExecuteTransition("LoadInGame");
			}
		}
	}

	/// <summary>
	/// Runs when the fade-out ends: it unpauses, resets the game logic for the chosen stage, and
	/// fades back in.
	/// </summary>
	void OnFadeOutCompleteReset()
	{
		PauseManager.Instance.SetPause(false);
		GameLogic.Instance.Reset();
		CameraFade.Instance.FadeIn(0.3f);
	}

}
