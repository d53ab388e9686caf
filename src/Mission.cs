/*
 * A mission the player works on: a component whose definition is set like any other (id, name
 * key, icon, amount per difficulty, the mission it requires, whether it repeats) and whose state
 * (progress, difficulty, iteration, completed, active) MissionsManager loads from and saves to
 * GameData. While active it listens to the mission events its kind names, adds their values to
 * its progress, tells its receiver of progress (reported when a progress step is crossed) and,
 * once the progress reaches ParameterAmount, completes and stops listening. The amount grows with
 * the iteration by MissionsManager's multiplier. Names and tag texts come from the "Missions"
 * text table, keyed by identifier and tagTextId; "{amount}" in a name becomes ParameterAmount.
 */
using UnityEngine;

public abstract class Mission : MonoBehaviour
{
	private const string TEXT_TABLE = "Missions";

	private const string AMOUNT_WILDCARD = "{amount}";

	public int id;

	/// <summary>
	/// Key of the mission's name in the "Missions" text table.
	/// </summary>
	public string identifier;

	public MissionIconType iconType;

	/// <summary>
	/// Amount to reach, and report step, for each difficulty (index as MissionDifficulty). A
	/// difficulty without an entry, or with an amount of 0, is not offered.
	/// </summary>
	public MissionAmount[] amountPerDifficulty;

	/// <summary>
	/// In the first iteration, a mission chosen before this one is completed gives way to it.
	/// </summary>
	public Mission requiresMission;

	/// <summary>
	/// Once completed, never offered again.
	/// </summary>
	public bool dontReapeat;

	/// <summary>
	/// Chosen before the others that are available.
	/// </summary>
	public bool highPriority;

	/// <summary>
	/// Key of the tag text in the "Missions" text table; empty for an untagged mission.
	/// </summary>
	public string tagTextId;

	[HideInInspector]
	public int progress;

	[HideInInspector]
	public int difficulty;

	[HideInInspector]
	public int iteration;

	[HideInInspector]
	public bool completed;

	[HideInInspector]
	public bool missionActive;

	protected IMissionProgressReceiver receiver;

	private OnGameEvent gameEventHandler;

	private string[] listenedEvents;

	private bool listening;

	public int ParameterAmount
	{
		get
		{
			if (amountPerDifficulty == null || amountPerDifficulty.Length == 0)
			{
				return 0;
			}
			MissionAmount missionAmount = amountPerDifficulty[Mathf.Clamp(difficulty, 0, amountPerDifficulty.Length - 1)];
			if (missionAmount == null)
			{
				return 0;
			}
			int amount = missionAmount.amount;
			if (iteration > 0 && MonoBehaviorSingleton<MissionsManager>.IsAvailable())
			{
				amount = Mathf.RoundToInt(amount * MonoBehaviorSingleton<MissionsManager>.Instance.GetMultiplierForIteration(iteration));
			}
			return amount;
		}
	}

	/// <summary>
	/// Back to the state of a mission never played: inactive, not completed, no progress.
	/// </summary>
	public virtual void Init()
	{
		RemoveListeners();
		receiver = null;
		progress = 0;
		difficulty = 0;
		iteration = 0;
		completed = false;
		missionActive = false;
	}

	/// <summary>
	/// Puts loaded values back in range: an active mission keeps a difficulty it has an amount
	/// for and a progress within its amount, and is completed when the progress reaches it.
	/// </summary>
	public virtual void ValidateState()
	{
		if (iteration < 0)
		{
			iteration = 0;
		}
		if (!missionActive)
		{
			progress = 0;
			return;
		}
		if (amountPerDifficulty == null || amountPerDifficulty.Length == 0)
		{
			missionActive = false;
			progress = 0;
			return;
		}
		difficulty = Mathf.Clamp(difficulty, 0, amountPerDifficulty.Length - 1);
		int amount = ParameterAmount;
		progress = Mathf.Clamp(progress, 0, amount);
		if (progress >= amount)
		{
			completed = true;
		}
	}

	public virtual bool CanBeActivated(int iteration, int difficulty)
	{
		if (missionActive || completed)
		{
			return false;
		}
		return HasAmountForDifficulty(difficulty);
	}

	/// <summary>
	/// Starts the mission in a slot; isNew starts it from no progress, otherwise it goes on from
	/// the loaded state.
	/// </summary>
	public virtual void Activated(IMissionProgressReceiver receiver, int iteration, int difficulty, bool isNew)
	{
		this.receiver = receiver;
		this.iteration = iteration;
		this.difficulty = difficulty;
		missionActive = true;
		if (isNew)
		{
			progress = 0;
			completed = false;
		}
		ResetRunState();
		if (!completed)
		{
			AddListeners();
		}
	}

	/// <summary>
	/// Leaves the slot; a completed mission stays completed.
	/// </summary>
	public virtual void Deactivated()
	{
		RemoveListeners();
		missionActive = false;
		receiver = null;
	}

	/// <summary>
	/// Stops listening when its manager goes, keeping the state for the next one.
	/// </summary>
	public virtual void Clear()
	{
		RemoveListeners();
		receiver = null;
	}

	public virtual void LifeLost()
	{
	}

	public virtual void SessionStarted()
	{
		ResetRunState();
	}

	public virtual int GetProgressRealTime()
	{
		return progress;
	}

	public virtual string GetName()
	{
		return GUI3DLocalization.Instance.GetText(TEXT_TABLE, identifier, "!BAD_TEXT!");
	}

	public string ReplaceWildcardsInName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return name;
		}
		return name.Replace(AMOUNT_WILDCARD, ParameterAmount.ToString());
	}

	public bool HasTag()
	{
		return !string.IsNullOrEmpty(tagTextId);
	}

	public string GetTagDescription()
	{
		if (!HasTag())
		{
			return string.Empty;
		}
		return GUI3DLocalization.Instance.GetText(TEXT_TABLE, tagTextId, "!BAD_TEXT!");
	}

	/// <summary>
	/// The ids of the events the mission listens to while active.
	/// </summary>
	protected abstract string[] GetEventIds();

	protected abstract void OnMissionEvent(GameEvent e);

	/// <summary>
	/// Forgets what the mission tracks within a run (such as the last score seen).
	/// </summary>
	protected virtual void ResetRunState()
	{
	}

	protected virtual void AddListeners()
	{
		if (listening)
		{
			return;
		}
		if (gameEventHandler == null)
		{
			gameEventHandler = HandleGameEvent;
		}
		listenedEvents = GetEventIds();
		if (listenedEvents != null)
		{
			for (int i = 0; i < listenedEvents.Length; i++)
			{
				GameEventDispatcher.AddListener(listenedEvents[i], gameEventHandler);
			}
		}
		listening = true;
	}

	protected virtual void RemoveListeners()
	{
		if (!listening)
		{
			return;
		}
		if (listenedEvents != null)
		{
			for (int i = 0; i < listenedEvents.Length; i++)
			{
				GameEventDispatcher.RemoveListener(listenedEvents[i], gameEventHandler);
			}
		}
		listenedEvents = null;
		listening = false;
	}

	private void HandleGameEvent(object sender, GameEvent e)
	{
		if (missionActive && !completed)
		{
			OnMissionEvent(e);
		}
	}

	protected void AddProgress(int amount)
	{
		if (amount > 0)
		{
			SetProgress(progress + amount);
		}
	}

	/// <summary>
	/// Sets the progress, capped at ParameterAmount: reaching it completes the mission, any other
	/// change goes to the receiver, reported when it rises past a multiple of the report step.
	/// </summary>
	protected void SetProgress(int value)
	{
		if (!missionActive || completed)
		{
			return;
		}
		int amount = ParameterAmount;
		value = Mathf.Clamp(value, 0, amount);
		if (value == progress)
		{
			return;
		}
		int step = GetProgressStep();
		bool report = value > progress && step > 0 && value / step != progress / step;
		progress = value;
		if (progress >= amount)
		{
			Complete();
		}
		else if (receiver != null)
		{
			receiver.MissionProgress(this, report);
		}
	}

	private void Complete()
	{
		completed = true;
		progress = ParameterAmount;
		RemoveListeners();
		if (receiver != null)
		{
			receiver.MissionCompleted(this, false);
		}
	}

	private int GetProgressStep()
	{
		if (amountPerDifficulty == null || amountPerDifficulty.Length == 0)
		{
			return 0;
		}
		MissionAmount missionAmount = amountPerDifficulty[Mathf.Clamp(difficulty, 0, amountPerDifficulty.Length - 1)];
		return missionAmount != null ? missionAmount.progressAmount : 0;
	}

	private bool HasAmountForDifficulty(int difficulty)
	{
		return amountPerDifficulty != null && difficulty >= 0 && difficulty < amountPerDifficulty.Length
			&& amountPerDifficulty[difficulty] != null && amountPerDifficulty[difficulty].amount > 0;
	}
}
