/*
 * Runs one versus race as a singleton. Reset takes the versus data for the current game mode from
 * the level start preferences, then Update counts down the start delay, detects the end of the
 * race, ranks the player against ghosts, applies the win handling for the mode, and finally ends
 * the game. The won, finished and finish-timer fields move forward in that order each session. For
 * multiplayer it builds the sender's match data from the equipped shop items and counts retries
 * per match, storing the receiver's count.
 */
using System.Collections.Generic;
using UnityEngine;

public class VersusManager : MonoBehaviorSingleton<VersusManager>
{
	/// <summary>
	/// Seconds a dead player who will not respawn must stay dead before the race counts as over.
	/// </summary>
	public const float PLAYER_DEAD_END_TIME = 0.5f;
	public const float VERSUS_WON_DELAY_TIME = 1.5f;
	public const float PLAYER_EQUIP_VEHICLE_TIME = 1f;
	
	/// <summary>
	/// Seconds the results stay up before EndGame, unless skip is pressed after MIN_SKIP_TIME
	/// seconds in the avatar's current action.
	/// </summary>
	private const float FINISH_TIME = 2f;
	private const float MIN_SKIP_TIME = 0.5f;
	public const float START_RACE_TIME = 4f;
	public const float START_RACE_CAMERA_PANNING_TIME = 3f;
	
	private VersusData currentVersus = null;
	private bool currentVersusWon = false;
	private bool currentVersusWonFirstTime = false;
	private bool currentVersusFinished = false;
	private SocialUserFriend currentVersusFriendSendTo = null;
	private float startDelay = 0f;
	private float finishTime = 0f;
	private bool finishTimeExpired = false;
	private VersusEndRacePosition[] endRacePositions = null;
	
	public bool IsVersusActive { get { return currentVersus != null; } }
	public VersusData CurrentVersus { get { return currentVersus; } }
	public bool CurrentVersusWon { get { return currentVersusWon; } }
	public bool CurrentVersusWonFirstTime { get { return currentVersusWonFirstTime; } }
	public bool CurrentVersusFinished { get { return currentVersusFinished; } }
	public SocialUserFriend CurrentVersusFriendSendTo {	get { return currentVersusFriendSendTo; } }
	public float StartDelayTime { get { return startDelay; } }
	
	/// <summary>
	/// These casts are unchecked, so each is only valid when the current mode stored that subclass.
	/// </summary>
	public VersusSinglePlayerData CurrentVersusSinglePlayer	{ get { return (VersusSinglePlayerData)currentVersus; } }
	public VersusMultiplayerData CurrentVersusMultiplayer { get { return (VersusMultiplayerData)currentVersus; } }
	
	
	protected override void Initialize()
	{
		Reset();
	}
	
	public void OnAvatarReset(Avatar avatar)
	{
		avatar.avatarStateMachine.SwitchTo(ActionCode.WAITING_VERSUS_START);
	}
	
	/// <summary>
	/// Reset runs first so the versus data exists before its retry count is raised; the reply side
	/// also stores its count so a later Reset can restore it.
	/// </summary>
	public void SessionStarted()
	{
		Reset();
		
		switch (GameModeManager.GetMode())
		{
			case GameMode.VersusMultiplayerSendMatch:
				CurrentVersusMultiplayer.matchData.senderRetries++;
				break;
			case GameMode.VersusMultiplayerReplyMatch:
				CurrentVersusMultiplayer.matchData.receiverRetries++;
				VersusMatchDataManager.SetMatchRetriesData(CurrentVersusMultiplayer.matchData.matchId, CurrentVersusMultiplayer.matchData.receiverRetries);
				break;
		}
	}
	
	/// <summary>
	/// Single player reloads its versus data on every reset, while both multiplayer modes keep an
	/// existing one, so match data and retry counts carry across repeated resets in a session.
	/// </summary>
	public void Reset()
	{
		switch (GameModeManager.GetMode())
		{
			case GameMode.VersusSinglePlayer:
				{
					currentVersus = LevelStartPreferences.VersusData;
					break;
				}
			case GameMode.VersusMultiplayerSendMatch:
				{
					if (currentVersus == null)
					{
						currentVersus = LevelStartPreferences.VersusData;
						currentVersusFriendSendTo = LevelStartPreferences.MultiplayerSendMatchFriend;
						LoadMultiplayerDataWithPlayerData();
					}
					break;
				}
			case GameMode.VersusMultiplayerReplyMatch:
				{
					if (currentVersus == null)
					{
						if (LevelStartPreferences.MatchData != null)
						{
							LoadVersusFromMatch(LevelStartPreferences.MatchData);
						}
						
						UpdateMatchRetriesFromStorage(CurrentVersusMultiplayer.matchData);
					}
					break;
				}
		}
		
		// Positions are rebuilt on each reset because their count depends on the mode and the
		// ghost list.
		InitEndRacePositions();
		startDelay = START_RACE_TIME;
		currentVersusWon = false;
		currentVersusFinished = false;
		currentVersusWonFirstTime = false;
		finishTimeExpired = false;
		
		if (IsVersusActive)
		{
			MonoBehaviorSingletonGUI3D<VersusSemaphoreGUI>.Instance.Show();
		}
	}
	
	private void LoadVersusFromMatch(VersusMultiplayerMatchData matchData)
	{
		currentVersus = MonoBehaviorSingleton<VersusListManager>.Instance.GetMultiplayerById(matchData.versusId);
		CurrentVersusMultiplayer.matchData = matchData;
	}
	
	private void UpdateMatchRetriesFromStorage(VersusMultiplayerMatchData matchData)
	{
		// Keeps the larger of the stored and in-memory counts; e.g. stored 3 and match 1 gives 3,
		// while stored 0 and match 2 keeps 2.
		int retries = VersusMatchDataManager.GetMatchRetriesData(matchData.matchId);
		if (retries > matchData.receiverRetries)
		{
			matchData.receiverRetries = retries;
		}
	}
	
	private void LoadMultiplayerDataWithPlayerData()
	{	
		VersusMultiplayerMatchData matchData = new VersusMultiplayerMatchData();
		matchData.versusId = CurrentVersusMultiplayer.id;
		// Integer Random.Range excludes the upper bound, so the seed lies in 0..65534.
		matchData.seed = Random.Range(0, 65535);
		// Each slot copies the equipped item's Id, or 0 when that slot is empty.
		matchData.senderDescription.characterId = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentCharacter() != null ? MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentCharacter().Id : 0;
		matchData.senderDescription.hat = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentHat() != null ? MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentHat().Id : 0;
		matchData.senderDescription.scarf = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentScarf() != null ? MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentScarf().Id : 0;
		matchData.senderDescription.snowboard = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentSnowboard() != null ? MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentSnowboard().Id : 0;
		matchData.senderDescription.snowmobile = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentSnowmobile() != null ? MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentSnowmobile().Id : 0;
		matchData.senderDescription.jetpack = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentJetpack() != null ? MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentJetpack().Id : 0;
		matchData.senderDescription.bird = MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentAirMount() != null ? MonoBehaviorSingletonCreate<Shop>.Instance.GetCurrentAirMount().Id : 0;
		matchData.senderId = GamePlayer.FacebookPlayerId;
		// The receiver id is empty when no friend was chosen.
		if (MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersusFriendSendTo != null)
		{
			matchData.receiverId = MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersusFriendSendTo.Id;
		}
		else
		{
			matchData.receiverId = string.Empty;
		}
		CurrentVersusMultiplayer.matchData = matchData;
	}
	
	public void Update()
	{
		if (IsVersusActive)
		{
			PlayerAvatar avatar = CharHelper.GetAvatar();
			if (!avatar)
			{
				return;
			}
			
			// The countdown starts at START_RACE_TIME, and StartRace runs on the frame it reaches
			// zero or below; the branches after this one only run once the countdown is over.
			if (startDelay > 0f)
			{
				startDelay -= Time.deltaTime;
				if (startDelay <= 0f)
				{
					StartRace();
				}
			}
			else if (!currentVersusFinished)
			{
				// The end check runs every frame until it succeeds; the player wins only when
				// ranked first, alive and with a nonzero finish time.
				if (CheckVersusFinished(avatar))
				{
					UpdateEndRacePositions();
					currentVersusFinished = true;
					currentVersusWon = GetEndRacePosition(0).isPlayer && GetEndRacePosition(0).alive && GetEndRacePosition(0).time > 0;
					
					// A dead avatar stays in its death state rather than switching to finished.
					if (avatar.Alive)
					{
						avatar.avatarStateMachine.SwitchTo(ActionCode.VERSUS_FINISHED);
					}

					finishTime = 0f;
				}
			}
			else if (currentVersusWon && finishTime < VERSUS_WON_DELAY_TIME)
			{
				finishTime += Time.deltaTime;
				if (finishTime >= VERSUS_WON_DELAY_TIME)
				{
					switch (GameModeManager.GetMode())
					{
						case GameMode.VersusSinglePlayer:
							if (currentVersusWon)
							{	
								OnVersusSinglePlayerWon();
							}
							break;
						case GameMode.VersusMultiplayerSendMatch:
							if (currentVersusWon)
							{	
								OnVersusMultiplayerSendMatchWon();
							}
							break;
						case GameMode.VersusMultiplayerReplyMatch:
							if (currentVersusWon)
							{	
								OnVersusMultiplayerReplyMatchWon();
							}
							break;
					}
					
					GameEventDispatcher.Dispatch(this, new VersusFinishedEvent());
				}
			}
			else
			{
				// Rankings keep refreshing while results show, so a ghost that finishes late still
				// moves up; finishTimeExpired makes EndGame fire only once.
				UpdateEndRacePositions();
				finishTime += Time.deltaTime;
				if (!finishTimeExpired)
				{
					if (finishTime > FINISH_TIME || (AvatarInput.IsSkipPressed() && avatar.avatarStateMachine.GetCurrentActionTime() > MIN_SKIP_TIME))
					{
						finishTimeExpired = true;
						MonoBehaviorSingleton<GameLogic>.Instance.EndGame();
					}
				}
			}
		}
	}
	
	private void OnVersusMultiplayerSendMatchWon()
	{	
		CurrentVersusMultiplayer.matchData.senderPath = MonoBehaviorSingleton<GhostRecorder>.Instance.RecordedPositions.ToArray();
		// Seconds become whole milliseconds, truncated; e.g. 42.3456 s becomes 42345.
		CurrentVersusMultiplayer.matchData.senderEndTimeMs = (int)(CharHelper.GetAvatarFlags().versusEndHitRaceTime * 1000f);
	}
	
	private void OnVersusMultiplayerReplyMatchWon()
	{	
		CurrentVersusMultiplayer.matchData.receiverEndTimeMs = (int)(CharHelper.GetAvatarFlags().versusEndHitRaceTime * 1000f);
	}
	
	private void OnVersusSinglePlayerWon()
	{
		// Winning the furthest stage reached unlocks the next one and gives reward1; a replay gives reward2.
		currentVersusWonFirstTime = CurrentVersusSinglePlayer.stageNumber > PlayerAccount.GameData.VersusSinglePlayerStage;
		if (currentVersusWonFirstTime)
		{
			PlayerAccount.GameData.VersusSinglePlayerStage = CurrentVersusSinglePlayer.stageNumber;
		}
		RewardsManager.AddRewardToInventory(currentVersusWonFirstTime ? currentVersus.reward1 : currentVersus.reward2);
	}
	
	/// <summary>
	/// The race ends on hitting the end marker, or on staying dead without respawn for longer than
	/// PLAYER_DEAD_END_TIME. As a side effect, a player still without the track's required vehicle
	/// after PLAYER_EQUIP_VEHICLE_TIME is exploded, which can end the race later through the death
	/// check.
	/// </summary>
	private bool CheckVersusFinished(PlayerAvatar player)
	{
		if (player.flags.versusEndHit)
		{
			return true;
		}
		
		if (!player.Alive && !player.WillRespawn && player.flags.deadTime > PLAYER_DEAD_END_TIME)
		{
			return true;
		}
		
		if (player.flags.lifeTime > PLAYER_EQUIP_VEHICLE_TIME && currentVersus.track.vehicle != VehicleType.None && player.ActiveVehicle == null)
		{
			player.Kill(AvatarDeathType.Explode, 0);
		}
		
		return false;
	}
	
	public void StartRace()
	{ 
		GameLogic.ResumeRaceTime();
		CharHelper.GetAvatar().StartRace();
		MonoBehaviorSingleton<GhostManager>.Instance.StartRace();
	}
	
	private void InitEndRacePositions()
	{
		// One slot for the player plus one per ghost in single player, two in reply matches, one
		// otherwise.
		switch (GameModeManager.GetMode())
		{
			case GameMode.VersusSinglePlayer:
				endRacePositions = new VersusEndRacePosition[CurrentVersusSinglePlayer.ghosts.Length + 1];
				break;
			case GameMode.VersusMultiplayerReplyMatch:
				endRacePositions = new VersusEndRacePosition[2];
				break;
			default:
				endRacePositions = new VersusEndRacePosition[1];
				break;
		}
		
		for (int i = 0; i < endRacePositions.Length; i++)
		{
			endRacePositions[i] = new VersusEndRacePosition();
		}
	}
	
	private void UpdateEndRacePositions()
	{
		// Every slot is overwritten on each call, so the order left by the last sort does not
		// matter: slot 0 holds the player, the next slots hold ghosts in list order, and slots
		// without a ghost become blank dead entries.
		endRacePositions[0].isPlayer = true;
		endRacePositions[0].ghost = null;
		endRacePositions[0].time = CharHelper.GetAvatarFlags().versusEndHitRaceTime;
		// A nonzero finish time counts as alive even if the runner died after finishing.
		endRacePositions[0].alive = endRacePositions[0].time != 0 || CharHelper.GetAvatarAlive();
			
		List<GhostAvatar> ghosts = MonoBehaviorSingleton<GhostManager>.Instance.GetGhosts();
		for (int i = 0; i < ghosts.Count && (i + 1) < endRacePositions.Length; i++)
		{
			VersusEndRacePosition endRacePosition = endRacePositions[i + 1];
			GhostAvatar ghost = ghosts[i];
			
			endRacePosition.isPlayer = false;
			endRacePosition.ghost = ghost.ghostDescription;
			endRacePosition.time = ghost.flags.versusEndHitRaceTime;
			endRacePosition.alive = endRacePosition.time != 0 || ghost.Alive;
		}
		
		if (ghosts.Count < endRacePositions.Length - 1)
		{
			for (int i = 1 + ghosts.Count; i < endRacePositions.Length; i++)
			{
				endRacePositions[i].isPlayer = false;
				endRacePositions[i].ghost = new GhostAvatarDescription();
				endRacePositions[i].time = 0f;
				endRacePositions[i].alive = false;
			}
		}
		
		System.Array.Sort(endRacePositions, CompareEndRacePositions);
	}
	
	/// <summary>
	/// Ranks alive before dead; among the dead, the player comes first, then lower characterId.
	/// Among the living, finished runners with a nonzero time come before unfinished ones, and
	/// unfinished ties break like the dead. Finished runners sort by ascending time, with ties
	/// again won by the player, then lower characterId. E.g. an unfinished live player against a
	/// ghost that finished in 40 s: the ghost ranks first.
	/// </summary>
	private static int CompareEndRacePositions(VersusEndRacePosition p1, VersusEndRacePosition p2)
	{
		if (p1 == p2)
		{
			return 0;
		}
		
		if (p1.alive && !p2.alive)
		{
			return -1;
		}
		
		if (!p1.alive && p2.alive)
		{
			return 1;
		}
		
		if (!p1.alive && !p2.alive)
		{
			if (p1.isPlayer)
			{
				return -1;
			}
			else if (p2.isPlayer)
			{
				return 1;
			}
			else
			{
				return p1.ghost.characterId - p2.ghost.characterId;
			}
		}
			
		if (p1.time != 0 && p2.time == 0)
		{
			return -1;
		}
			
		if (p1.time == 0 && p2.time != 0)
		{
			return 1;
		}
			
		if (p1.time == 0 && p2.time == 0)
		{
			if (p1.isPlayer)
			{
				return -1;
			}
			else if (p2.isPlayer)
			{
				return 1;
			}
			else
			{
				return p1.ghost.characterId - p2.ghost.characterId;
			}
		}
			
		if (p1.time < p2.time)
		{
			return -1;
		}
		
		if (p1.time > p2.time)
		{
			return 1;
		}
		
		if (p1.isPlayer)
		{
			return -1;
		}
		else if (p2.isPlayer)
		{
			return 1;
		}
		else
		{
			return p1.ghost.characterId - p2.ghost.characterId;
		}
	}
	
	public VersusEndRacePosition GetEndRacePosition(int index)
	{
		// Returns null past the end or before the first Reset; a negative index throws.
		if (endRacePositions != null && index < endRacePositions.Length)
		{
			return endRacePositions[index];
		}
		
		return null;
	}
	
	public int GetEndRacePositionsCount()
	{
		if (endRacePositions != null)
		{
			return endRacePositions.Length;
		}
		
		return 0;
	}
}
