/*
 * Fills the challenge screen from the current challenge in startup info: title, icon, progress,
 * reward, remaining time and qualification state. It then asks the server for the challenge status
 * and raises local progress if the server reports more. Update refreshes the timer text and
 * buttons every frame. Take Challenge selects the challenge and loads the game.
 */
using System;
using UnityEngine;
using Fredante;

public class MobGUI : MonoBehaviour {
	/// <summary>
	/// Largest icon width or height, in object-size units, before scaling down.
	/// </summary>
	private const float MAX_MOB_ICON_SIZE = 120.0f;

	public GUI3DText MobTitle;
	public GUI3DText MobSubtitle;
	public GUI3DObject MobIcon;
	public GUI3DText TimeLeft;

	public GUI3DText ProgressText;

	public GUI3DProgressBar ProgressBar;
	public GUI3DButton BackButton;

	public GUI3DButton TakeChallengeButton;

	public GUI3DTransition AlreadyQualifiedIconTransition;
	public GUI3DText AlreadyQualifiedText;
	public GUI3DText NoQualifiedText;

	public RewardGUI mobReward;
	
	private int lastDiff = 0;
	private FredMobData mobData = null;
	private bool popupVisible = false;

	private void OnTakeChallengeButtonClick(GUI3DOnReleaseEvent evt) {
		MonoBehaviorSingleton<MainMenuMusicMgr>.Instance.FadeOut(0.35f);

		LevelStartPreferences.SelectMob(mobData);
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition ("LoadInGame");
	}

	#region ScreenMethods

	public void OnEnable () {
		mobData = null;
		if (StartupInfoManager.StartupInfo != null) {
			mobData = StartupInfoManager.StartupInfo.mobCurrent;
		}

		if (mobData != null) {
			FredMobCompletedMobs.SetLastKnownMobId(mobData.ChallengeId);
			UpdateMobData ();

			if (FredMobManager.Instance != null)
			{
				// The reply arrives through OnFredMobGetChallengeStatus, which uses popupVisible
				// to decide whether to redraw.
				FredMobManager.GetChallengeStatus(mobData.ChallengeId, OnFredMobGetChallengeStatus);
			}
		}

		TakeChallengeButton.ReleaseEvent += OnTakeChallengeButtonClick;

		popupVisible = true;
}
	
	public void OnDisable() {
		popupVisible = false;

		TakeChallengeButton.ReleaseEvent -= OnTakeChallengeButtonClick;
	}

	#endregion

	// MOB DATA
	private void UpdateMobData() {
		this.MobTitle.Text = mobData.DefTitle;
		this.MobSubtitle.Text = mobData.DefSubtitle;

		if (!string.IsNullOrEmpty(mobData.IconId) && !string.IsNullOrEmpty(mobData.IconGroup)) {
			GUI3DSkin skin = GUI3DGlobalParameters.Instance.GetSkin(mobData.IconGroup, mobData.IconId);

			if(skin != null) {
				// Cleared first so the size check below only passes if RefreshMaterial sets a new
				// size. For example, a 240x120 icon scales by 0.5, while a 60x60 icon keeps scale
				// 1 because scaling up is capped.
				MobIcon.ObjectSize = Vector2.zero;
				MobIcon.RefreshMaterial((GUI3DSkinType)skin.id);

				if (MobIcon.ObjectSize.x > 0 && MobIcon.ObjectSize.y > 0) {

					float scale = Mathf.Min(1.0f,
						Mathf.Min(MAX_MOB_ICON_SIZE / MobIcon.ObjectSize.x,
								MAX_MOB_ICON_SIZE / MobIcon.ObjectSize.y));

					this.MobIcon.transform.localScale = new Vector3(scale, scale, 1);
				}

				MobIcon.SetVisible(true);
			} else {
				MobIcon.SetVisible(false);
			}
		} else {
			MobIcon.SetVisible(false);
		}


		UpdateProgress();

		this.mobReward.ShowMobReward(this.mobData);
		
		UpdateButtons();
	}

	private void UpdateProgress() {
		// progress
		int qualifObjective = mobData.QualifObjective;
		int qualifCurrent = mobData.QualifCurrent;
		if (qualifObjective != 0) {
			ProgressText.Text = string.Format("{0}/{1}", qualifCurrent, qualifObjective);
			// Integer percent capped at 100. For example, 3 of 8 gives 300 / 8 = 37. An objective
			// of 0 takes the else branch, which avoids dividing by zero.
			ProgressBar.Progress = Mathf.Min((qualifCurrent * 100) / qualifObjective, 100);
		}
		else {
			ProgressText.Text = string.Empty;
			ProgressBar.Progress = 0;
		}


		// A prize notice is checked only for a completed challenge whose objective is met and
		// whose end date (start plus duration in days) has passed in UTC.
		if (FredMobCompletedMobs.IsCompletedMob(mobData.ChallengeId)) {
			DateTime endDate = DateUtil.ConvertToDateTime(mobData.StartDate).AddDays (mobData.ChallengeDurationInDays);
			if (mobData.QualifCurrent >= mobData.QualifObjective && endDate < DateTime.UtcNow) {
				FredMobPrizeNotification.VerifiyFredMobChallengePrizeNotification();
			}
		}
	}

	private void OnFredMobGetChallengeStatus(bool res, FredMobStatus serverMobData) {
		if (res && mobData != null) {
			// Only an increase is taken. A lower server value leaves local progress unchanged.
			if (serverMobData.QualifCurrent > mobData.QualifCurrent) {
				mobData.QualifCurrent = serverMobData.QualifCurrent;
				StartupInfoManager.UpdateCurrentMobProgress(serverMobData.QualifCurrent);

				if (popupVisible) {
					UpdateProgress();
				}
			}
		}
	}

	#region Update

	void Update () {
		if (mobData == null) {
			return;
		}

		UpdateTime();

		UpdateButtons();
	}

	private void UpdateTime() {
		if (TimeLeft != null) {
			TimeSpan diff = mobData.RemainingTime;
			// The text is rewritten only when the seconds part of the remaining time changes,
			// which is about once a second.
			if (diff.Seconds != lastDiff) {

				if (diff.Ticks < 0) {
					TimeLeft.Text = "Mob Ended!";
				}
				else if (diff.TotalDays > 1) {
					TimeLeft.Text = string.Format ("Time Left: {0} day(s)", (int)(diff.TotalDays));
				}
				else {
					TimeLeft.Text = string.Format ("Time Left: {0:00}:{1:00}:{2:00}", diff.Hours, diff.Minutes, diff.Seconds);
				}
			}
			lastDiff = diff.Seconds;
		}
	}

	private void UpdateButtons() {

		// Runs every frame, so the icon transition is started again on each call.
		if (FredMobCompletedMobs.IsCompletedMob(mobData.ChallengeId)) {
			AlreadyQualifiedText.SetVisible(true);
			NoQualifiedText.SetVisible(false);
			AlreadyQualifiedIconTransition.StartIntroTransition();
		}
		else {
			AlreadyQualifiedText.SetVisible(false);
			NoQualifiedText.SetVisible(true);
			AlreadyQualifiedIconTransition.StartOutroTransition();
		}

		if (mobData.Ended) {
			TakeChallengeButton.SetVisible(false);
		}
		else {
			TakeChallengeButton.SetVisible(true);
		}
	}
    #endregion
}
