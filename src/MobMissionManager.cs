/*
 * Runs a single mission built from the mob challenge data in Mob mode, and ends the run when that
 * challenge finishes. Initialize builds the mission component and sets the bomb timer, and
 * SessionStarted reactivates the mission. Each frame, Update counts the bomb down and checks the
 * finish conditions. On a finish it records any win and dispatches an event, then ends the game
 * after 2 seconds or on an early skip. OnPlayerReset equips the required vehicle and the starting
 * adrenaline, and the mission callbacks are relayed as events.
 */
using UnityEngine;
using Fredante;

public class MobMissionManager : MonoBehaviorSingleton<MobMissionManager>, IMissionProgressReceiver
{
	public const float PLAYER_EQUIP_VEHICLE_TIME = 1f;

	public const float BOMB_START_COUNTDOWN_TIME = 4f;

	private const float FINISH_TIME = 2f;

	private const float MIN_SKIP_TIME = 0.5f;

	private MissionInGameMob currentMission;

	private FredMobData currentMob;

	/// <summary>
	/// Taken from the mission's completed flag at the moment the mob finishes.
	/// </summary>
	private bool currentMobWon;

	/// <summary>
	/// Once true, Update skips the bomb and finish checks and only runs the end countdown;
	/// SessionStarted resets it.
	/// </summary>
	private bool currentMobFinished;

	/// <summary>
	/// Seconds left on the timed bomb; refilled to the mob's bomb duration on init, on a lost life
	/// and at session start.
	/// </summary>
	private float bombRemainingTime;

	/// <summary>
	/// Seconds since the mob finished, driving the automatic end of the game.
	/// </summary>
	private float finishTime;

	/// <summary>
	/// Makes sure EndGame is requested only once per finish.
	/// </summary>
	private bool finishTimeExpired;

	public delegate void MissionCompletedDelegate(Mission mission, bool isSkip);

	public delegate void MissionProgressDelegate(Mission mission);

	public event MissionCompletedDelegate OnMissionCompleted;

	public event MissionProgressDelegate OnMissionProgress;

	public FredMobData CurrentMob
	{
		get
		{
			return currentMob;
		}
	}

	public bool CurrentMobWon
	{
		get
		{
			return currentMobWon;
		}
	}

	public bool CurrentMobFinished
	{
		get
		{
			return currentMobFinished;
		}
	}

	public Mission CurrentMission
	{
		get
		{
			return currentMission;
		}
	}

	public bool IsMobActive
	{
		get
		{
			return currentMob != null;
		}
	}

	public float BombRemainingTime
	{
		get
		{
			return bombRemainingTime;
		}
	}

	protected override void Initialize()
	{
		// Outside Mob mode currentMob stays null, so IsMobActive is false and Update returns at
		// once.
		if (GameModeManager.GetMode() == GameMode.Mob)
		{
			currentMob = LevelStartPreferences.MobData;
		}
		if (currentMob != null)
		{
			CreateMission();
			bombRemainingTime = currentMob.Requirements.BombDuration;
		}
	}

	protected override void Destroy()
	{
		if (currentMission != null)
		{
			currentMission.Clear();
		}
	}

	private void CreateMission()
	{
		// The mission is added as a component on this object and filled from the mob's mission
		// data.
		currentMission = base.gameObject.AddComponent<MissionInGameMob>();
		currentMission.mobName = currentMob.DefSubtitle;
		currentMission.id = currentMob.ChallengeId;
		currentMission.identifier = currentMob.ChallengeId.ToString();
		currentMission.iconType = currentMob.Mission.MissionIconType;
		currentMission.singleSession = true;
		currentMission.singleLife = currentMob.Mission.MissionSingleLife;
		currentMission.singleEvent = currentMob.Mission.MissionSingleEvent;
		currentMission.missionType = currentMob.Mission.MissionType;
		currentMission.avatarState = currentMob.Mission.MissionAvatarState;
		currentMission.gameDifficulty = string.Empty;
		currentMission.usingVehicleId = currentMob.Mission.MissionUsingVehicleId;
		currentMission.weatherId = string.Empty;
		currentMission.weatherLevel = string.Empty;
		currentMission.minPlayerLevel = string.Empty;
		currentMission.location = string.Empty;
		currentMission.itemId = currentMob.Mission.MissionItemId;
		currentMission.itemTag = currentMob.Mission.MissionItemTag;
		// There is a single amount entry, used by the difficulty 0 activation in SessionStarted.
		currentMission.amountPerDifficulty = new MissionAmount[1];
		currentMission.amountPerDifficulty[0] = new MissionAmount();
		currentMission.amountPerDifficulty[0].amount = currentMob.Mission.MissionAmount;
		currentMission.amountPerDifficulty[0].progressAmount = currentMob.Mission.MissionAmountProgress;
		// NONE enum values and a non-positive adrenaline multiplier become empty strings; other
		// values are stored as their enum name or number text.
		if (currentMob.Mission.MissionItemType == FredMobMissonCoinType.NONE)
		{
			currentMission.itemType = string.Empty;
		}
		else
		{
			currentMission.itemType = currentMob.Mission.MissionItemType.ToString();
		}
		currentMission.previousVehicleId = string.Empty;
		if (currentMob.Mission.MissionNpcType == FredMobMissionNpcType.NONE)
		{
			currentMission.npcType = string.Empty;
		}
		else
		{
			currentMission.npcType = currentMob.Mission.MissionNpcType.ToString();
		}
		if (currentMob.Mission.MissionAdrenalineMultiplier <= 0)
		{
			currentMission.adrenalineMultiplier = string.Empty;
		}
		else
		{
			currentMission.adrenalineMultiplier = currentMob.Mission.MissionAdrenalineMultiplier.ToString();
		}
		// Init runs only after every field is set.
		currentMission.Init();
	}

	public void LifeLost()
	{
		// Lost lives are ignored once the mob has finished; otherwise the mission is told and the
		// bomb timer refills.
		if (currentMission != null && !currentMobFinished)
		{
			currentMission.LifeLost();
			bombRemainingTime = currentMob.Requirements.BombDuration;
		}
	}

	public void SessionStarted()
	{
		if (IsMobActive)
		{
			finishTimeExpired = false;
			if (currentMission != null)
			{
				// Deactivating, then SessionStarted, then activating at iteration 0 and difficulty
				// 0 restarts the mission for the new session.
				currentMission.Deactivated();
				currentMission.SessionStarted();
				currentMission.Activated(this, 0, 0, true);
				bombRemainingTime = currentMob.Requirements.BombDuration;
			}
			currentMobFinished = false;
		}
	}

	public void MissionCompleted(Mission mission, bool isSkip)
	{
		// Unlike the main mission manager, these callbacks have no disabled state or dirty flag.
		MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_MISSION_COMPLETE);
		if (this.OnMissionCompleted != null)
		{
			this.OnMissionCompleted(mission, isSkip);
		}
	}

	public void MissionProgress(Mission mission, bool reportProgress)
	{
		if (reportProgress && this.OnMissionProgress != null)
		{
			this.OnMissionProgress(mission);
		}
	}

	public void Update()
	{
		if (!IsMobActive)
		{
			return;
		}
		// Nothing runs until an avatar exists.
		PlayerAvatar avatar = CharHelper.GetAvatar();
		if (!avatar)
		{
			return;
		}
		if (!currentMobFinished)
		{
			UpdateBombTime(avatar);
			if (CheckMobFinished(avatar))
			{
				// On a finish the mission stops tracking, a living avatar switches to the finished
				// state and the win follows the mission's completed flag.
				currentMission.Deactivated();
				if (avatar.Alive)
				{
					avatar.avatarStateMachine.SwitchTo(ActionCode.MOB_FINISHED);
				}
				currentMobFinished = true;
				currentMobWon = currentMission.completed;
				if (currentMobWon)
				{
					// On a win, the startup mob is completed through its manager and any other mob
					// has its qualification count raised. The result is then recorded and
					// reported, and the prize notification is checked once the count reaches the
					// objective.
					if (StartupInfoManager.StartupInfo != null && currentMob == StartupInfoManager.StartupInfo.mobCurrent)
					{
						StartupInfoManager.CompleteCurrentMob();
					}
					else
					{
						currentMob.QualifCurrent++;
					}
					FredMobCompletedMobs.AddCompletedMob(currentMob);
					FredMobManager.PlayerUpdate(currentMob.ChallengeId, GamePlayer.FacebookPlayerId, null);
					if (currentMob.QualifCurrent >= currentMob.QualifObjective)
					{
						FredMobPrizeNotification.VerifiyFredMobChallengePrizeNotification();
					}
				}
				GameEventDispatcher.Dispatch(this, new MobFinishedEvent());
				// Restarts the end countdown from this frame.
				finishTime = 0f;
			}
			return;
		}
		finishTime += Time.deltaTime;
		if (finishTimeExpired)
		{
			return;
		}
		// A skip press counts only after the avatar has spent more than 0.5 seconds in its current
		// action.
		bool flag = AvatarInput.IsSkipPressed() && avatar.avatarStateMachine.GetCurrentActionTime() > 0.5f;
		if (finishTime > 2f || flag)
		{
			finishTimeExpired = true;
			MonoBehaviorSingleton<GameLogic>.Instance.EndGame();
		}
	}

	private void UpdateBombTime(PlayerAvatar player)
	{
		// The bomb pauses while the avatar is dead or respawning.
		if (!player.Alive || player.avatarStateMachine.GetCurrentState() == ActionCode.RESPAWNING)
		{
			return;
		}
		switch (currentMob.Requirements.BombType)
		{
		case FredMobBombType.NONE:
			break;
		case FredMobBombType.TIMED_BOMB_MISSION:
			// It ticks only after 4 seconds of life and while ValidateRequirements returns false,
			// and stops at 0; CheckMobFinished then detonates it.
			if (player.flags.lifeTime > 4f && !currentMission.ValidateRequirements())
			{
				bombRemainingTime -= Time.deltaTime;
				if (bombRemainingTime < 0f)
				{
					bombRemainingTime = 0f;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Returns true when the avatar is dead with no respawn pending, when the mission is completed,
	/// or when a positive distance or time limit is exceeded. Portal transitions and respawning
	/// always return false. The vehicle and bomb checks only kill the avatar and still return
	/// false.
	/// </summary>
	private bool CheckMobFinished(PlayerAvatar player)
	{
		ActionCode currentState = player.avatarStateMachine.GetCurrentState();
		if (currentState == ActionCode.PORTAL_ENTER || currentState == ActionCode.PORTAL_EXIT || currentState == ActionCode.RESPAWNING)
		{
			return false;
		}
		if (!player.Alive && !player.WillRespawn)
		{
			return true;
		}
		if (currentMission.completed)
		{
			return true;
		}
		if (currentMob.Requirements.MaxDistance > 0 && player.flags.travelledDistance > (float)currentMob.Requirements.MaxDistance)
		{
			return true;
		}
		if (currentMob.Requirements.MaxTime > 0 && GameLogic.PlayTime > (float)currentMob.Requirements.MaxTime)
		{
			return true;
		}
		// After 1 second of life, a mob that requires a vehicle explodes an avatar that has none.
		if (player.flags.lifeTime > 1f && currentMob.Requirements.Vehicle != 0 && currentMob.Requirements.Vehicle != FredMobVehicleType.NONE && player.ActiveVehicle == null)
		{
			player.Kill(AvatarDeathType.Explode);
		}
		if (currentMob.Requirements.BombType == FredMobBombType.TIMED_BOMB_MISSION && bombRemainingTime <= 0f)
		{
			MonoBehaviorSingleton<ParticleSystemManager>.Instance.PlayExplosion(player.trans.position);
			player.Kill(AvatarDeathType.Explode, 2);
		}
		return false;
	}

	public void OnPlayerReset(PlayerAvatar player)
	{
		// The vehicle is equipped before the mission's starting conditions are applied.
		EquipMobVehicle(player);
		SetInitialMissionConditions(player);
	}

	private void SetInitialMissionConditions(PlayerAvatar player)
	{
		switch (currentMission.missionType)
		{
		case MissionType.HoldAdrenalineMultiplier:
			// Grants the adrenaline required for the mission's multiplier level plus 50 more.
			player.adrenaline.AddBonus(PlayerAvatarAdrenaline.GetRequiredAdrenalineForLevel(currentMob.Mission.MissionAdrenalineMultiplier) + 50f);
			break;
		}
	}

	private void EquipMobVehicle(PlayerAvatar player)
	{
		// Timed bomb mobs always get a jetpack, before the vehicle requirement is applied.
		if (currentMob.Requirements.BombType == FredMobBombType.TIMED_BOMB_MISSION)
		{
			player.flags.VehicleHit(VehicleType.Jetpack);
		}
		switch (currentMob.Requirements.Vehicle)
		{
		case FredMobVehicleType.JETPACK:
			player.flags.VehicleHit(VehicleType.Jetpack);
			break;
		case FredMobVehicleType.SNOWBALL:
			player.flags.VehicleHit(VehicleType.Snowball);
			break;
		case FredMobVehicleType.SNOWMOBILE:
			player.flags.VehicleHit(VehicleType.Snowmobile);
			break;
		case FredMobVehicleType.BIRD:
			player.flags.VehicleHit(VehicleType.Bird);
			break;
		}
	}
}
