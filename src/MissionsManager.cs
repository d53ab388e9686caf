/*
 * Keeps a pool of missions from three configured arrays and fills up to three active slots from
 * it, saving completion and progress in the game data. Initialize loads the saved state and puts
 * missions flagged active back into slots. Start and SessionStarted then pick new missions for
 * empty slots and save. In the first iteration, difficulty follows the player's level; later
 * iterations use difficulty 3. When nothing fits, completed repeatable missions are reset and the
 * iteration advances. The dirty flag gates saving and is set by selection and by mission
 * callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionsManager : MonoBehaviorSingleton<MissionsManager>, IMissionProgressReceiver
{
	public const int MAX_ACTIVE_MISSIONS = 3;

	public const int MAX_DIFFICULTY = 4;

	public MissionDifficultyByUserLevel[] missionDifficultyByUserLevel;

	public Mission[] missionsTutorial;

	public Mission[] missionsInGame;

	public Mission[] missionsShop;

	/// <summary>
	/// Three entries, matching MAX_ACTIVE_MISSIONS; a null entry is a free slot.
	/// </summary>
	private Mission[] activeMissionsSlots = new Mission[3];

	/// <summary>
	/// All configured missions in tutorial, shop, in-game order; GetMissionById returns the first
	/// id match from this list.
	/// </summary>
	private List<Mission> missions;

	/// <summary>
	/// Reused buffer that GetAvailableMissions clears and refills, so a list returned earlier is
	/// overwritten by the next lookup.
	/// </summary>
	private List<Mission> tempAvailableMissions = new List<Mission>();

	/// <summary>
	/// Set whenever mission state changes; SaveMissionsStateToGameData writes nothing while it is
	/// false.
	/// </summary>
	private bool dirty;

	/// <summary>
	/// Repeat cycle number, clamped to at least 0 after loading and increased only when the
	/// next-iteration fallback finds a mission.
	/// </summary>
	private int currentIteration;

	/// <summary>
	/// Set once in Initialize; when true, the public entry points return early and the mission list
	/// stays empty.
	/// </summary>
	private bool disableMissions;

	/// <summary>
	/// Cleared at the end of SessionStarted, after that call's own selection, so it only reports
	/// missions picked later in the session.
	/// </summary>
	private bool newMissionsSinceSessionStarted;

	public delegate void MissionCompletedDelegate(Mission mission, bool isSkip);

	public delegate void MissionProgressDelegate(Mission mission);

	public event MissionCompletedDelegate OnMissionCompleted;

	public event MissionProgressDelegate OnMissionProgress;

	protected override void Initialize()
	{
		// Missions always run outside in-game scenes; inside them they run only if the game mode
		// allows them.
		disableMissions = (SceneUtils.IsCurrentSceneInGame() && !GameModeManager.AllowMissions());
		if (disableMissions)
		{
			missions = new List<Mission>();
			dirty = false;
		}
		else
		{
			GUI3DLocalization.Instance.Load("Missions");
			missions = new List<Mission>();
			AddMissions(missionsTutorial);
			AddMissions(missionsShop);
			AddMissions(missionsInGame);
			// Each mission is initialised before the saved state is applied, so the loaded
			// completion, progress, difficulty and iteration are laid over fresh defaults.
			for (int i = 0; i < missions.Count; i++)
			{
				missions[i].Init();
			}
			LoadMissionsState();
			PutActiveMissionsInSlots();
		}
	}

	private void LoadMissionsState()
	{
		LoadMissionsStateFromGameData();
		ValidateMissionsState();
	}

	/// <summary>
	/// Puts missions flagged active into free slots in list order and reactivates each with its
	/// saved iteration and difficulty, passing false as the last argument. Once all three slots are
	/// taken, any further active mission is re-initialised instead of placed.
	/// </summary>
	private void PutActiveMissionsInSlots()
	{
		for (int i = 0; i < missions.Count; i++)
		{
			if (missions[i].missionActive)
			{
				int freeMissionSlot = GetFreeMissionSlot();
				if (freeMissionSlot >= 0)
				{
					activeMissionsSlots[freeMissionSlot] = missions[i];
					activeMissionsSlots[freeMissionSlot].Activated(this, activeMissionsSlots[freeMissionSlot].iteration, activeMissionsSlots[freeMissionSlot].difficulty, false);
				}
				else
				{
					missions[i].Init();
				}
			}
		}
	}

	public void Start()
	{
		if (!disableMissions)
		{
			// Fills any slots still empty after loading, then saves if selection changed anything.
			SelectNewMissions();
			SaveMissionsStateToGameData();
		}
	}

	protected override void Destroy()
	{
		// Saves first, then drops slots whose mission is no longer active, and finally clears
		// every mission.
		if (!disableMissions)
		{
			SaveMissionsStateToGameData();
			RemoveInactiveMissions();
			for (int i = 0; i < missions.Count; i++)
			{
				missions[i].Clear();
			}
		}
	}

	private void AddMissions(Mission[] missionsToAdd)
	{
		for (int i = 0; i < missionsToAdd.Length; i++)
		{
			missions.Add(missionsToAdd[i]);
		}
	}

	/// <summary>
	/// Marks saved completed ids as completed, and for saved active ids restores progress,
	/// difficulty and iteration and sets the active flag. Ids not in the pool are ignored, and
	/// nothing happens if there is no game data instance.
	/// </summary>
	private void LoadMissionsStateFromGameData()
	{
		if (GameDataBase<GameData>.Instance != null)
		{
			int[] completedMissions = GameDataBase<GameData>.Instance.GetCompletedMissions();
			if (completedMissions != null)
			{
				for (int i = 0; i < completedMissions.Length; i++)
				{
					Mission missionById = GetMissionById(completedMissions[i]);
					if (missionById != null)
					{
						missionById.completed = true;
					}
				}
			}
			GameData.MissionProgress[] activeMissionProgress = GameDataBase<GameData>.Instance.GetActiveMissionProgress();
			if (activeMissionProgress != null)
			{
				for (int j = 0; j < activeMissionProgress.Length; j++)
				{
					int id = activeMissionProgress[j].id;
					Mission missionById2 = GetMissionById(id);
					if (missionById2 != null)
					{
						missionById2.progress = activeMissionProgress[j].progress;
						missionById2.difficulty = activeMissionProgress[j].difficulty;
						missionById2.iteration = activeMissionProgress[j].iteration;
						missionById2.missionActive = true;
					}
				}
			}
			currentIteration = GameDataBase<GameData>.Instance.MissionsIteration;
		}
	}

	public void SaveMissionsStateToGameData()
	{
		// Skips the write when nothing changed or no game data instance exists.
		if (!dirty || !(GameDataBase<GameData>.Instance != null))
		{
			return;
		}
		// Completed missions that are not flagged active are stored as completed.
		Mission[] completedAndInactiveMissions = GetCompletedAndInactiveMissions();
		GameDataBase<GameData>.Instance.SetCompletedMissions(completedAndInactiveMissions);
		List<Mission> activeMissions = GetActiveMissions();
		GameDataBase<GameData>.Instance.SetActiveMissionsCount(activeMissions.Count);
		// Active missions are written by compacted index in slot order, because GetActiveMissions
		// skips empty slots.
		for (int i = 0; i < activeMissions.Count; i++)
		{
			GameDataBase<GameData>.Instance.SetActiveMissionProgress(i, activeMissions[i]);
		}
		GameDataBase<GameData>.Instance.MissionsIteration = currentIteration;
		GameDataBase<GameData>.Instance.Save();
	}

	private void ValidateMissionsState()
	{
		// A negative saved iteration is clamped to 0 before each mission checks its own state.
		if (currentIteration < 0)
		{
			currentIteration = 0;
		}
		for (int i = 0; i < missions.Count; i++)
		{
			missions[i].ValidateState();
		}
	}

	public void SelectNewMissions(bool allowIterationIncrease = true)
	{
		if (!disableMissions)
		{
			for (int i = 0; i < activeMissionsSlots.Length; i++)
			{
				SelectNewMissionForSlot(i, allowIterationIncrease);
			}
		}
	}

	public void SelectNewMissionForSlot(int slot, bool allowIterationIncrease = true)
	{
		// Returns when the slot index is past the end or the slot holds a still-active mission. A
		// slot whose mission went inactive is emptied and refilled.
		if (disableMissions || slot >= activeMissionsSlots.Length || (!(activeMissionsSlots[slot] == null) && activeMissionsSlots[slot].missionActive))
		{
			return;
		}
		activeMissionsSlots[slot] = null;
		int result;
		// Only iteration 0 scales to the player's level; later iterations start at 3, the top
		// difficulty below MAX_DIFFICULTY.
		if (currentIteration == 0)
		{
			result = GetMissionDifficultyByCurrentUserLevel();
		}
		else
		{
			result = 3;
		}
		// Can move result to the nearest difficulty that has candidates, but only in iteration 0.
		List<Mission> availableMissions = GetAvailableMissionsForAnyDifficulty(currentIteration, ref result, tempAvailableMissions);
		int newMissionIteration;
		int newMissionDifficulty;
		Mission mission = SelectMissionFromAvailableMissions(availableMissions, result, out newMissionIteration, out newMissionDifficulty);
		// Fallback: repeatable completed missions are reset first, then the next iteration is
		// tried at difficulty 3. currentIteration advances only if a mission is found. For
		// example, at iteration 2 the lookup uses 3, and success makes currentIteration 3.
		if (mission == null && allowIterationIncrease)
		{
			result = 3;
			ClearCompletedAndInactiveMissions();
			availableMissions = GetAvailableMissions(currentIteration + 1, result, tempAvailableMissions);
			mission = SelectMissionFromAvailableMissions(availableMissions, result, out newMissionIteration, out newMissionDifficulty);
			if (mission != null)
			{
				currentIteration++;
			}
		}
		// The UnityEngine.Object conversion treats null as false.
		if ((bool)mission)
		{
			activeMissionsSlots[slot] = mission;
			mission.Activated(this, newMissionIteration, newMissionDifficulty, true);
			dirty = true;
			newMissionsSinceSessionStarted = true;
		}
	}

	/// <summary>
	/// Picks a candidate and removes it from the list, repeating until one can be activated at some
	/// difficulty; returns null once the list is empty. Difficulty is tried downward from the
	/// request to 0, then upward to 3. For a request of 2, the order is 2, 1, 0, 3.
	/// </summary>
	private Mission SelectMissionFromAvailableMissions(List<Mission> availableMissions, int difficulty, out int newMissionIteration, out int newMissionDifficulty)
	{
		Mission mission = null;
		newMissionIteration = currentIteration;
		newMissionDifficulty = difficulty;
		while (mission == null && availableMissions.Count > 0)
		{
			newMissionIteration = currentIteration;
			newMissionDifficulty = difficulty;
			mission = SelectMissionFromAvailableMissions(availableMissions);
			availableMissions.Remove(mission);
			// In iteration 0, a pick whose required mission is not completed is swapped for that
			// requirement. This follows the chain until a mission with no pending requirement is
			// reached, removing each skipped mission from the list.
			if (currentIteration == 0 && mission.requiresMission != null && !mission.requiresMission.completed)
			{
				while (mission.requiresMission != null && !mission.requiresMission.completed)
				{
					availableMissions.Remove(mission);
					mission = mission.requiresMission;
				}
			}
			// Missions marked dontReapeat are always checked at iteration 0.
			if (mission.dontReapeat)
			{
				newMissionIteration = 0;
			}
			else
			{
				newMissionIteration = currentIteration;
			}
			bool canBeActivated = false;
			for (newMissionDifficulty = difficulty; newMissionDifficulty >= 0; newMissionDifficulty--)
			{
				if (mission.CanBeActivated(newMissionIteration, newMissionDifficulty))
				{
					canBeActivated = true;
					break;
				}
			}
			if (!canBeActivated)
			{
				for (newMissionDifficulty = difficulty + 1; newMissionDifficulty < 4; newMissionDifficulty++)
				{
					if (mission.CanBeActivated(newMissionIteration, newMissionDifficulty))
					{
						canBeActivated = true;
						break;
					}
				}
			}
			if (!canBeActivated)
			{
				availableMissions.Remove(mission);
				mission = null;
			}
		}
		return mission;
	}

	/// <summary>
	/// Returns the first high-priority candidate in list order, otherwise a uniformly random one;
	/// the list must not be empty.
	/// </summary>
	private Mission SelectMissionFromAvailableMissions(List<Mission> availableMissions)
	{
		for (int i = 0; i < availableMissions.Count; i++)
		{
			if (availableMissions[i].highPriority)
			{
				return availableMissions[i];
			}
		}
		return availableMissions[UnityEngine.Random.Range(0, availableMissions.Count)];
	}

	/// <summary>
	/// Lists missions that can be activated at the current iteration and the given difficulty. In
	/// iteration 0 only, if there are none, it searches lower difficulties down to 0 and then
	/// higher ones up to 3. The first difficulty with candidates is written back through the ref.
	/// For example, a request of 2 with no candidates tries 1, 0, then 3.
	/// </summary>
	private List<Mission> GetAvailableMissionsForAnyDifficulty(int iteration, ref int difficulty, List<Mission> availableMissions)
	{
		availableMissions = GetAvailableMissions(currentIteration, difficulty, availableMissions);
		if (iteration == 0 && availableMissions.Count == 0)
		{
			for (int num = difficulty - 1; num >= 0; num--)
			{
				availableMissions = GetAvailableMissions(currentIteration, num, availableMissions);
				if (availableMissions.Count > 0)
				{
					difficulty = num;
					break;
				}
			}
			if (availableMissions.Count == 0)
			{
				for (int i = difficulty + 1; i < 4; i++)
				{
					availableMissions = GetAvailableMissions(currentIteration, i, availableMissions);
					if (availableMissions.Count > 0)
					{
						difficulty = i;
						break;
					}
				}
			}
		}
		return availableMissions;
	}

	/// <summary>
	/// Clears the given list, or creates one when it is null, then adds in pool order each mission
	/// whose CanBeActivated accepts the iteration and difficulty.
	/// </summary>
	private List<Mission> GetAvailableMissions(int iteration, int difficulty, List<Mission> availableMissions)
	{
		if (availableMissions != null)
		{
			availableMissions.Clear();
		}
		else
		{
			availableMissions = new List<Mission>();
		}
		for (int i = 0; i < missions.Count; i++)
		{
			Mission mission = missions[i];
			if (mission.CanBeActivated(iteration, difficulty))
			{
				availableMissions.Add(mission);
			}
		}
		return availableMissions;
	}

	private Mission[] GetCompletedAndInactiveMissions()
	{
		List<Mission> list = new List<Mission>();
		for (int i = 0; i < missions.Count; i++)
		{
			if (missions[i].completed && !missions[i].missionActive)
			{
				list.Add(missions[i]);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Callback from a mission: marks the state dirty, and raises the progress event only when
	/// reportProgress is true.
	/// </summary>
	public void MissionProgress(Mission mission, bool reportProgress)
	{
		if (!disableMissions)
		{
			dirty = true;
			if (reportProgress && this.OnMissionProgress != null)
			{
				this.OnMissionProgress(mission);
			}
		}
	}

	/// <summary>
	/// Callback from a mission: marks the state dirty, plays the completion sound and raises the
	/// completed event with the skip flag.
	/// </summary>
	public void MissionCompleted(Mission mission, bool isSkip)
	{
		if (!disableMissions)
		{
			dirty = true;
			MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdInGame.SND_MISSION_COMPLETE);
			if (this.OnMissionCompleted != null)
			{
				this.OnMissionCompleted(mission, isSkip);
			}
		}
	}

	/// <summary>
	/// Makes completed, inactive missions selectable again. Missions marked dontReapeat keep their
	/// completion.
	/// </summary>
	private void ClearCompletedAndInactiveMissions()
	{
		for (int i = 0; i < missions.Count; i++)
		{
			if (missions[i].completed && !missions[i].missionActive && !missions[i].dontReapeat)
			{
				missions[i].completed = false;
			}
		}
		dirty = true;
	}

	/// <summary>
	/// Empties slots whose mission is no longer flagged active so the next selection can refill
	/// them.
	/// </summary>
	public void RemoveInactiveMissions()
	{
		if (disableMissions)
		{
			return;
		}
		for (int i = 0; i < activeMissionsSlots.Length; i++)
		{
			if (!(activeMissionsSlots[i] == null) && !activeMissionsSlots[i].missionActive)
			{
				activeMissionsSlots[i] = null;
				dirty = true;
			}
		}
	}

	/// <summary>
	/// Forwards a lost life to the mission in each occupied slot.
	/// </summary>
	public void LifeLost()
	{
		if (disableMissions)
		{
			return;
		}
		for (int i = 0; i < activeMissionsSlots.Length; i++)
		{
			if (!(activeMissionsSlots[i] == null))
			{
				activeMissionsSlots[i].LifeLost();
			}
		}
	}

	public void SessionStarted()
	{
		if (disableMissions)
		{
			return;
		}
		// Stale slots are emptied, refilled and saved before each slot's mission is told the
		// session started.
		RemoveInactiveMissions();
		SelectNewMissions();
		SaveMissionsStateToGameData();
		for (int i = 0; i < activeMissionsSlots.Length; i++)
		{
			if (!(activeMissionsSlots[i] == null))
			{
				activeMissionsSlots[i].SessionStarted();
			}
		}
		newMissionsSinceSessionStarted = false;
	}

	/// <summary>
	/// Adds half per iteration: iteration 0 gives 1 and iteration 2 gives 2.
	/// </summary>
	public float GetMultiplierForIteration(int iteration)
	{
		return 1f + (float)iteration * 0.5f;
	}

	/// <summary>
	/// Returns null for an index past the last slot or for an empty slot.
	/// </summary>
	public Mission GetActiveMission(int index)
	{
		if (index < activeMissionsSlots.Length)
		{
			return activeMissionsSlots[index];
		}
		return null;
	}

	public Mission GetMissionById(int id)
	{
		for (int i = 0; i < missions.Count; i++)
		{
			if (missions[i].id == id)
			{
				return missions[i];
			}
		}
		return null;
	}

	private int GetFreeMissionSlot()
	{
		for (int i = 0; i < activeMissionsSlots.Length; i++)
		{
			if (activeMissionsSlots[i] == null)
			{
				return i;
			}
		}
		return -1;
	}

	public List<Mission> GetActiveMissions()
	{
		List<Mission> list = new List<Mission>();
		for (int i = 0; i < activeMissionsSlots.Length; i++)
		{
			if (activeMissionsSlots[i] != null)
			{
				list.Add(activeMissionsSlots[i]);
			}
		}
		return list;
	}

	public List<Mission> GetActiveMissionsCompleted()
	{
		List<Mission> list = new List<Mission>();
		for (int i = 0; i < activeMissionsSlots.Length; i++)
		{
			if (activeMissionsSlots[i] != null && activeMissionsSlots[i].completed)
			{
				list.Add(activeMissionsSlots[i]);
			}
		}
		return list;
	}

	public int GetActiveMissionsSlotsCount()
	{
		return activeMissionsSlots.Length;
	}

	/// <summary>
	/// Reads the difficulty for the player's level from the configured table; levels beyond the
	/// table use 3.
	/// </summary>
	public int GetMissionDifficultyByCurrentUserLevel()
	{
		if (PlayerAccount.GameData.Level < missionDifficultyByUserLevel.Length)
		{
			return missionDifficultyByUserLevel[PlayerAccount.GameData.Level].GetDifficulty();
		}
		return 3;
	}

	public bool GetNewMissionsSinceSessionStarted()
	{
		return newMissionsSinceSessionStarted;
	}
}
