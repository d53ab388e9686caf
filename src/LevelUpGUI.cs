/*
 * Drives the level-up screen shown after a run through a state machine whose transitions are set
 * in Awake and whose current state Update turns into one handler call per frame. Handlers start
 * GUI3D transitions and either dispatch the next event at once or leave it to a transition-end
 * callback. Each completed active mission, in slot order, gets a check mark, flies a star to the
 * level bar, lights it and is swapped for a new mission. When the lit stars reach the level's XP
 * count, a level-up or level-unlock screen follows. A Fire1 or pad press skips the rest, and on
 * the Ending state a press sends the stored eventAfterSkip.
 */
using UnityEngine;

public class LevelUpGUI : MonoBehaviour 
{
    /// <summary>
    /// Cast to MovingStar in OnMoveStar and flown from the mission icon to the next unlit star of
    /// the current bar.
    /// </summary>
    public GUI3DTransition MovingStarTransition = null;
    public Transform[] MissionIcon = null;
    /// <summary>
    /// CheckMark, MissionTransition and MissionIcon are indexed by mission slot, so each needs at
    /// least GetActiveMissionsSlotsCount() entries.
    /// </summary>
    public GUI3DTransition[] CheckMark = null;
    public GUI3DTransition[] MissionTransition = null;
    public MissionActiveGUI[] ActiveMissions = null;

	/// <summary>
	/// One bar layout per star count: RefreshLevel picks the bar whose Stars.Length equals
	/// GetXPCountForLevel(level).
	/// </summary>
	[System.Serializable]
    public class LevelBar
    {
        public GUI3DTransition LevelBarPanel = null;
        public GUI3DTransition LevelTextPanel = null;
        /// <summary>
        /// Stars, StarsParticles and DisabledStars are parallel arrays indexed by star number, from
        /// 0 to the level's XP count minus one.
        /// </summary>
        public GUI3DObject[] Stars = null;
        public ParticleSystem[] StarsParticles = null;
        public GUI3DObject[] DisabledStars = null;
        public ParticleSystem LevelUpParticles = null;
        public GUI3DText Level = null;
        public GUI3DTransition LevelNumTransition = null;
    }

    public LevelBar[] LevelBars = null;

    /// <summary>
    /// When true, Reset and OnSkip write the inspector values LastXP, EarnedXP and LastLevel into
    /// LevelUpManager instead of reading them from it.
    /// </summary>
    public bool Testing = false;
    public int EarnedXP = 3;
    /// <summary>
    /// Stars still to award: decremented as each star is launched in OnMoveStar and zeroed by
    /// OnSkip; a value above zero sends the flow back to SelectMission.
    /// </summary>
    private int earnedXP = 3;

    public int LastXP = 0; // The progress before start
    public int LastLevel = 0; // The progress before start
    private int lastXP = 0; // The progress before start
    private int lastLevel = 0; // The progress before start
    /// <summary>
    /// Only counts up in Testing mode, where the first EarnedXP slots scanned are used even if
    /// their mission is not completed; OnSkip sets it back to 0.
    /// </summary>
    private int testXP = 0;

    public GUI3DTransition TapToContinueTransition = null;

    /// <summary>
    /// Accumulates GUI3DManager.DeltaTime in the wait states until it reaches WaitTimer.
    /// </summary>
    private float timer = 0;
    private float WaitTimer = 1.0f;

    /// <summary>
    /// Slot being animated; -1 makes OnSelectMission start at slot 0, and keeping it across a
    /// level-up screen lets scanning resume after the last slot handled.
    /// </summary>
    private int currentIdx = -1;
    /// <summary>
    /// Mission swaps that OnSkip started and that have not finished yet; EndSkip is sent when it
    /// reaches zero.
    /// </summary>
    private int missionCounter = 0;

    /// <summary>
    /// Sent from Ending on the next press: GoNext unless OnSkip found a pending level-up and stored
    /// a level-up or unlock event.
    /// </summary>
    private Events eventAfterSkip = Events.GoNext;

    public SimpleFSM<States, Events> fsm = new SimpleFSM<States, Events>(States.Start);
    private LevelBar currentLevelBar = null;

    #region Events

    public enum Events
    {
        Done,
        SelectMission,
        RenewMission,
        GoLevelUp,
        GoLevelUnlock,
        Skip,
        EndSkip,
        
        GoLevelUpAfterSkip,
        GoLevelUnlockAfterSkip,

        GoNext,
        End,
    }

    #endregion

    #region States

    public enum States
    {
        Start,
        WaitForStart,
        SelectMission,
        MarkMissionDone,
        WaitForMarkMission,
        MoveStar,
        WaitForStar,
        ShowStar,
        RenewMission,
        RenewingMission,
        LevelUp,
        WaitLevelUp,
        WaitLevelUnlock,
        GoLevelUp,
        GoLevelUnlock,
        WaitComeBackLevelUp,
        WaitComeBackLevelUnlock,
        Skip,
        Skipping,
        GoNext,
        Ending,
        End
    }

    #endregion

    #region Unity Loop

    void Awake()
    {
        // Main path: Start, one wait in WaitForStart, then per mission SelectMission through
        // ShowStar and RenewMission to RenewingMission, which branches back to SelectMission, to
        // LevelUp or to Ending.
        fsm.SetRelationship(States.Start, States.WaitForStart, Events.Done);
        fsm.SetRelationship(States.WaitForStart, States.SelectMission, Events.Done);
        fsm.SetRelationship(States.SelectMission, States.MarkMissionDone, Events.Done);
        fsm.SetRelationship(States.SelectMission, States.Ending, Events.End);
        fsm.SetRelationship(States.MarkMissionDone, States.WaitForMarkMission, Events.Done);
        fsm.SetRelationship(States.WaitForMarkMission, States.MoveStar, Events.Done);
        fsm.SetRelationship(States.MoveStar, States.WaitForStar, Events.Done);
        fsm.SetRelationship(States.WaitForStar, States.ShowStar, Events.Done);
        fsm.SetRelationship(States.ShowStar, States.RenewMission, Events.RenewMission);
        fsm.SetRelationship(States.RenewMission, States.RenewingMission, Events.Done);
        fsm.SetRelationship(States.RenewingMission, States.SelectMission, Events.SelectMission);
        fsm.SetRelationship(States.RenewingMission, States.LevelUp, Events.GoLevelUp);

		// Reached when the new mission is in and no stars are left to award.
		fsm.SetRelationship(States.RenewingMission, States.Ending, Events.Done);

		// LevelUp splits on the reward type; after one wait, the Go states either come back
		// through two SelectMission steps (WaitComeBack, then WaitForStart) or finish in End.
		fsm.SetRelationship(States.LevelUp, States.WaitLevelUp, Events.GoLevelUp);
		fsm.SetRelationship(States.LevelUp, States.WaitLevelUnlock, Events.GoLevelUnlock);
		fsm.SetRelationship(States.WaitLevelUp, States.GoLevelUp, Events.Done);
		fsm.SetRelationship(States.WaitLevelUnlock, States.GoLevelUnlock, Events.Done);
		fsm.SetRelationship(States.GoLevelUnlock, States.WaitComeBackLevelUnlock, Events.SelectMission);
		fsm.SetRelationship(States.WaitComeBackLevelUnlock, States.WaitForStart, Events.SelectMission);
		fsm.SetRelationship(States.GoLevelUnlock, States.End, Events.Done);
        fsm.SetRelationship(States.GoLevelUp, States.WaitComeBackLevelUp, Events.SelectMission);
        fsm.SetRelationship(States.WaitComeBackLevelUp, States.WaitForStart, Events.SelectMission);
        fsm.SetRelationship(States.GoLevelUp, States.End, Events.Done);

        // Only these states have a Skip transition; the level-up branch from LevelUp to the Go
        // states has none.
        fsm.SetRelationship(States.WaitForStart, States.Skip, Events.Skip);
        fsm.SetRelationship(States.SelectMission, States.Skip, Events.Skip);
        fsm.SetRelationship(States.MarkMissionDone, States.Skip, Events.Skip);
        fsm.SetRelationship(States.WaitForMarkMission, States.Skip, Events.Skip);
        fsm.SetRelationship(States.MoveStar, States.Skip, Events.Skip);
        fsm.SetRelationship(States.WaitForStar, States.Skip, Events.Skip);
        fsm.SetRelationship(States.ShowStar, States.Skip, Events.Skip);
        fsm.SetRelationship(States.RenewMission, States.Skip, Events.Skip);
        fsm.SetRelationship(States.RenewingMission, States.Skip, Events.Skip);
        fsm.SetRelationship(States.WaitComeBackLevelUnlock, States.Skip, Events.Skip);
        fsm.SetRelationship(States.WaitComeBackLevelUp, States.Skip, Events.Skip);
        // OnSkip dispatches Skip a second time to reach Skipping, where no handler runs until
        // EndSkip arrives.
        fsm.SetRelationship(States.Skip, States.Skipping, Events.Skip);
        fsm.SetRelationship(States.Skipping, States.Ending, Events.EndSkip);

		// After a skip, the stored eventAfterSkip picks the level-up screen, the unlock screen or
		// GoNext.
		fsm.SetRelationship(States.Ending, States.GoLevelUp, Events.GoLevelUpAfterSkip);
		fsm.SetRelationship(States.Ending, States.GoLevelUnlock, Events.GoLevelUnlockAfterSkip);
		fsm.SetRelationship(States.Ending, States.GoNext, Events.GoNext);

        fsm.SetRelationship(States.GoNext, States.End, Events.End);
    }
    
    void OnEnable()
    {
        // A finished screen restarts from Start; a screen re-enabled after a level-up or unlock
        // screen gets SelectMission, so WaitComeBack moves to WaitForStart, waits once and resumes
        // scanning from currentIdx + 1.
        if (fsm.CurrentState == States.End)
            fsm.Reset();
        else if (fsm.CurrentState != States.Start)
            fsm.Dispatch(Events.SelectMission);
    }
    
    void Update()
    {
        // States missing from this switch (the WaitFor, Renewing, Skipping and WaitComeBack
        // states, and End) are advanced only by transition callbacks, OnSkip or OnEnable.
        switch (fsm.CurrentState)
        {
            case States.Start:
                OnStart();
                break;

			case States.SelectMission:
                OnSelectMission();
                break;

            case States.MarkMissionDone:
                OnMarkMissionDone();
                break;

			case States.MoveStar:
                OnMoveStar();
                break;

			case States.ShowStar:
                OnShowStar();
                break;

			case States.RenewMission:
                OnRenewMission();
                break;

            case States.LevelUp:
                OnLevelUp();
                break;
            case States.GoLevelUp:
                OnGoLevelUp();
                break;
            case States.GoLevelUnlock:
                OnGoLevelUnlock();
                break;
            case States.GoNext:
                OnGoNext();
                break;

            case States.WaitForStart:
            case States.WaitLevelUp:
            case States.WaitLevelUnlock:
                OnWaitTimer();
                break;

            case States.Skip:
                OnSkip();
                break;

			case States.Ending:
				OnEnding();
				break;
		}

        // Checked every frame after the state handler, whatever the state; Skip() decides what the
        // press means.
        if (Input.GetButtonDown("Fire1") || GUI3DPadController.CheckPadFire())
        {
            Skip();
        }
    }

	void Reset()
	{
	    fsm.Reset();
        timer = 0;

        // Testing seeds LevelUpManager from the inspector; otherwise the stored progress is read
        // from LevelUpManager when it exists.
        if (Testing)
        {
            MonoBehaviorSingleton<LevelUpManager>.Instance.LastXP = lastXP = LastXP;
            MonoBehaviorSingleton<LevelUpManager>.Instance.TotalXPEarned = earnedXP = EarnedXP;
            MonoBehaviorSingleton<LevelUpManager>.Instance.LastLevel = lastLevel = LastLevel;
        }
        else if (MonoBehaviorSingleton<LevelUpManager>.Instance != null)
        {
            earnedXP = MonoBehaviorSingleton<LevelUpManager>.Instance.TotalXPEarned;
            lastXP = MonoBehaviorSingleton<LevelUpManager>.Instance.LastXP;
            lastLevel = MonoBehaviorSingleton<LevelUpManager>.Instance.LastLevel;
        }
        
        // Clears any star flight left from an earlier run before the bar is redrawn.
        MovingStarTransition.StopTransition();
        MovingStarTransition.Reset();

        // The level equals lastLevel here, so the bar is picked or re-shown without clearing
        // stars, and RefreshStars then lights the stored progress.
        RefreshLevel(lastLevel, false);
        RefreshStars(lastXP);
        // Only OnSkip changes this, so a screen that reaches Ending without skipping goes to
        // GoNext.
        eventAfterSkip = Events.GoNext;
	}

    void Skip()
    {
        if (fsm.CurrentState == States.Ending)
	    {
			// Ending is left only by a press, which sends the event chosen by OnSkip or the
			// default GoNext.
			fsm.Dispatch(eventAfterSkip);
		}
		else if (fsm.CurrentState != States.Skipping && fsm.CurrentState != States.End)
		{
	        fsm.Dispatch(Events.Skip);
		}
    }

    #endregion

    #region States Updade Methods

    void OnStart()
    {
        Reset();
        // Scanning for completed missions starts again at slot 0.
        currentIdx = -1;
        fsm.Dispatch(Events.Done);
    }

    void OnSkip()
    {
		// Normal callbacks are removed first so transitions already running cannot dispatch Done
		// into the skip states.
		MovingStarTransition.TransitionEndEvent -= OnMovingStarTransitionEnd;

		MovingStarTransition.StopTransition();
		MovingStarTransition.Reset();

		Mission mission = null;

		missionCounter = 0;
        testXP = 0;
		for (int i = 0; i < MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMissionsSlotsCount(); i++)
		{
            CheckMark[i].TransitionEndEvent -= OnCheckMarkTransitionEnd;
		    MissionTransition[i].TransitionEndEvent -= OnMissionOutTransitionEnd;
		    MissionTransition[i].TransitionEndEvent -= OnNewMissionTransitionEnd;

            mission = MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMission(i);
            // Same selection rule as OnSelectMission; slots already renewed in the normal flow
            // hold a new mission and are passed over unless that mission is completed.
            if (!Testing || testXP++ >= EarnedXP)
            {
                if (mission == null || !mission.completed) continue;
            }
			    
		    // Each chosen slot plays its outro; OnSkipMissionOut then swaps the mission and counts
		    // the slot down.
		    MissionTransition[i].TransitionEndEvent += OnSkipMissionOut;
		    MissionTransition[i].StartOutroTransition();
			CheckMark[i].StartOutroTransition();

			missionCounter ++;
        }

        if (Testing)
        {
            MonoBehaviorSingleton<LevelUpManager>.Instance.TotalXPEarned = EarnedXP;
            MonoBehaviorSingleton<LevelUpManager>.Instance.LastXP = LastXP;
            MonoBehaviorSingleton<LevelUpManager>.Instance.LastLevel = LastLevel;
        }
	    
		// The player level up before skip
        if ((MonoBehaviorSingleton<LevelUpManager>.Instance.LastXP + MonoBehaviorSingleton<LevelUpManager>.Instance.TotalXPEarned >= LevelUpManager.GetXPCountForLevel(lastLevel)) &&
            lastLevel <= MonoBehaviorSingleton<LevelUpManager>.Instance.LastLevel)
        {
            // An UnlockDiffLevel reward selects the unlock screen, any other reward the bonus
            // screen; the event is only stored and is sent from Ending.
            RewardsManager.Reward reward = MonoBehaviorSingleton<RewardsManager>.Instance.GetBonusReward(MonoBehaviorSingleton<LevelUpManager>.Instance.CurrentLevel);
            if (reward != null && reward.Type == RewardsManager.RewardType.UnlockDiffLevel)
            {
                if (reward != null)
                    MonoBehaviorSingletonGUI3D<LevelUnlockGUI>.Instance.SetReward(reward);
                eventAfterSkip = Events.GoLevelUnlockAfterSkip;
            }
            else
            {
                if (reward != null)
                    MonoBehaviorSingletonGUI3D<LevelUpBonus>.Instance.SetReward(reward);
                eventAfterSkip = Events.GoLevelUpAfterSkip;
            }
            
            // Carries the overflow onto the new bar: with 5 stars for the level, LastXP 3 and 4
            // earned give 7, so 7 % 5 = 2 stars are lit.
            int xp = MonoBehaviorSingleton<LevelUpManager>.Instance.LastXP + MonoBehaviorSingleton<LevelUpManager>.Instance.TotalXPEarned;
            if (xp >= LevelUpManager.GetXPCountForLevel(lastLevel))
                xp %= LevelUpManager.GetXPCountForLevel(lastLevel);
            
            earnedXP = 0;
            // Moves to the next level, which clears the stars against the new count before the
            // overflow is drawn.
            RefreshLevel(lastLevel + 1);
            RefreshStars(xp);
        }
        else
        {
            lastXP = MonoBehaviorSingleton<LevelUpManager>.Instance.LastXP + MonoBehaviorSingleton<LevelUpManager>.Instance.TotalXPEarned;
            if (lastXP > MonoBehaviorSingleton<LevelUpManager>.Instance.XP_Count)
                lastXP %= MonoBehaviorSingleton<LevelUpManager>.Instance.XP_Count;
			
			earnedXP = 0;
			eventAfterSkip = Events.GoNext;
            RefreshStars(lastXP);
        }

        fsm.Dispatch(Events.Skip);

		// With no mission to swap, the skip ends at once and the state goes to Ending.
		if (missionCounter == 0)
			fsm.Dispatch(Events.EndSkip);
	}

	/// <summary>
	/// Finds the slot by matching the finished transition against MissionTransition, deactivates
	/// its mission, selects a new one and plays the intro.
	/// </summary>
	void OnSkipMissionOut(GUI3DOnTransitionEndEvent evt)
	{
		(evt.Target as GUI3DTransition).TransitionEndEvent -= OnSkipMissionOut;
		
		(evt.Target as GUI3DTransition).StopTransition();
		(evt.Target as GUI3DTransition).Reset();

		for (int i = 0; i < MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMissionsSlotsCount(); i++)
		{
			if ((evt.Target as GUI3DTransition) == MissionTransition[i])
			{
                if (MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMission(i) != null)
                    MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMission(i).Deactivated();

				MonoBehaviorSingleton<MissionsManager>.Instance.SelectNewMissionForSlot(i, true);
				break;
			}
		}

		(evt.Target as GUI3DTransition).TransitionEndEvent += OnNewMissionAfterSkip;
		(evt.Target as GUI3DTransition).StartIntroTransition(true);
	}

    void OnNewMissionAfterSkip(GUI3DOnTransitionEndEvent evt)
    {
		(evt.Target as GUI3DTransition).TransitionEndEvent -= OnNewMissionAfterSkip;

		// The last slot to finish redraws the stars with the value OnSkip left in lastXP and sends
		// EndSkip.
		missionCounter --;
		if (missionCounter <= 0)
        {
            RefreshStars(lastXP);
			fsm.Dispatch(Events.EndSkip);
        }
    }

    /// <summary>
    /// Shared by WaitForStart, WaitLevelUp and WaitLevelUnlock; the timer is zeroed so the next
    /// wait starts fresh.
    /// </summary>
    void OnWaitTimer()
    {
        timer += MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime;
        if (timer >= WaitTimer)
        {
            timer = 0;
            fsm.Dispatch(Events.Done);
        }
    }
    
    void OnSelectMission()
    {
        Mission mission = null;
        // Scans from the slot after currentIdx: with three slots, only slot 1 completed and
        // currentIdx -1, slot 0 is passed and slot 1 chosen; the next call starts at slot 2.
        for (int i = currentIdx + 1; i < MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMissionsSlotsCount(); i++)
        {
            mission = MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMission(i);
            if (!Testing || testXP++ >= EarnedXP)
            {
                if (mission == null || !mission.completed) continue;
            }
			
			currentIdx = i;
            fsm.Dispatch(Events.Done);
            return;
        }

		// No slot left sends End, so SelectMission goes to Ending.
		fsm.Dispatch(Events.End);
    }

    void OnMarkMissionDone()
    {
        CheckMark[currentIdx].TransitionEndEvent += OnCheckMarkTransitionEnd;
        CheckMark[currentIdx].StartIntroTransition();
		MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGUI.SND_MISSION_SCORE);
        // Moves on to WaitForMarkMission; the check mark's end callback sends the Done that starts
        // the star flight.
        fsm.Dispatch(Events.Done);
    }
    void OnCheckMarkTransitionEnd(GUI3DOnTransitionEndEvent evt)
    {
        CheckMark[currentIdx].TransitionEndEvent -= OnCheckMarkTransitionEnd;
        fsm.Dispatch(Events.Done);
    }

    void OnMoveStar()
    {
		MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdInGame.SND_MISSION_ASSIGNED);
        (MovingStarTransition as MovingStar).SetValues(MissionIcon[currentIdx].transform, currentLevelBar.Stars[lastXP].transform);
        MovingStarTransition.TransitionEndEvent += OnMovingStarTransitionEnd;

        MovingStarTransition.Reset();
        MovingStarTransition.StartIntroTransition();

        // Counted as awarded when launched, before the star is lit in ShowStar.
        earnedXP--;
        
        fsm.Dispatch(Events.Done);
    }

    void OnMovingStarTransitionEnd(GUI3DOnTransitionEndEvent evt)
    {
        MovingStarTransition.TransitionEndEvent -= OnMovingStarTransitionEnd;
        MovingStarTransition.StopTransition();

        fsm.Dispatch(Events.Done);
    }

    void OnShowStar()
    {
		MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdInGame.SND_STAR_ASSIGNED);
        // Particles play on the star just reached, then lastXP advances and the bar is redrawn.
        currentLevelBar.StarsParticles[lastXP].Play();
        lastXP++;
        RefreshStars(lastXP);

        fsm.Dispatch(Events.RenewMission);
    }

    void OnRenewMission()
    {
        MissionTransition[currentIdx].TransitionEndEvent += OnMissionOutTransitionEnd;
        // The outro ends in OnMissionOutTransitionEnd, which swaps the mission; the new mission's
        // intro ends in OnNewMissionTransitionEnd.
        MissionTransition[currentIdx].StartOutroTransition();
		CheckMark[currentIdx].StartOutroTransition();
		MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdInGame.SND_MISSION_ASSIGNED);
        fsm.Dispatch(Events.Done);
    }
    
    void OnMissionOutTransitionEnd(GUI3DOnTransitionEndEvent evt)
    {
        MissionTransition[currentIdx].TransitionEndEvent -= OnMissionOutTransitionEnd;

        if (MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMission(currentIdx) != null)
            MonoBehaviorSingleton<MissionsManager>.Instance.GetActiveMission(currentIdx).Deactivated();

        MonoBehaviorSingleton<MissionsManager>.Instance.SelectNewMissionForSlot(currentIdx, true);

        MissionTransition[currentIdx].TransitionEndEvent += OnNewMissionTransitionEnd;
        MissionTransition[currentIdx].StartIntroTransition();
        MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdInGame.SND_MISSION_ASSIGNED);
    }
    
    void OnNewMissionTransitionEnd(GUI3DOnTransitionEndEvent evt)
    {
        MissionTransition[currentIdx].TransitionEndEvent -= OnNewMissionTransitionEnd;

		// A full bar wins over remaining stars: with 3 stars for the level and lastXP reaching 3,
		// LevelUp runs even if earnedXP is above zero.
		if (lastXP >= LevelUpManager.GetXPCountForLevel(lastLevel))
		{
			fsm.Dispatch(Events.GoLevelUp);
		}
		else if (earnedXP > 0)
		    fsm.Dispatch(Events.SelectMission);
		else
		    fsm.Dispatch(Events.Done);
    }
    
    void OnLevelUp()
    {
        // Advances lastLevel and clears the stars before the reward is looked up, so
        // CheckLevelUpType reads the new level's reward.
        RefreshLevel(lastLevel + 1);
		CheckLevelUpType();
        MonoBehaviorSingleton<LevelUpManager>.Instance.SaveLevel();
    }

	/// <summary>
	/// Both events leave LevelUp during this call, so OnLevelUp runs only once per level gained.
	/// </summary>
	void CheckLevelUpType()
	{
		RewardsManager.Reward reward = MonoBehaviorSingleton<RewardsManager>.Instance.GetBonusReward(lastLevel);
		if (reward != null && reward.Type == RewardsManager.RewardType.UnlockDiffLevel)
		{
			if (reward != null)
				MonoBehaviorSingletonGUI3D<LevelUnlockGUI>.Instance.SetReward(reward);

            fsm.Dispatch(Events.GoLevelUnlock);
        }
        else
        {
            if (reward != null)
                MonoBehaviorSingletonGUI3D<LevelUpBonus>.Instance.SetReward(reward);
            
            fsm.Dispatch(Events.GoLevelUp);
        }
	}

	void OnGoLevelUp()
	{
        MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoLevelUp", false);

		// Stars still owed send SelectMission into WaitComeBackLevelUp, which waits for OnEnable;
		// otherwise Done ends the screen, as on every entry from Ending after a skip, since OnSkip
		// zeroes earnedXP.
		if (earnedXP > 0)
		    fsm.Dispatch(Events.SelectMission);
        else
            fsm.Dispatch(Events.Done);
	}

	void OnGoNext()
	{
        MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoNext", false);

        fsm.Dispatch(Events.End);
	}

    void OnGoLevelUnlock()
    {
        MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("GoLevelUnlock", false);

		// Same rule as OnGoLevelUp, through WaitComeBackLevelUnlock.
		if (earnedXP > 0)
		    fsm.Dispatch(Events.SelectMission);
		else
		    fsm.Dispatch(Events.Done);
	}

    /// <summary>
    /// Update calls this on every frame spent in Ending, which is only left when a press makes
    /// Skip() dispatch eventAfterSkip.
    /// </summary>
    void OnEnding()
    {
        MonoBehaviorSingleton<LevelUpManager>.Instance.Save();
    
        TapToContinueTransition.StartIntroTransition();
    }
    
    #endregion

    #region Utils Methods

    void RefreshStars(int xp)
    {
        RefreshStars(xp, lastLevel);
    }

    /// <summary>
    /// Lights the first xp stars and shows disabled ones for the rest, e.g. count 5 and xp 2 lights
    /// stars 0 and 1 and disables 2 to 4; it always records xp in lastXP.
    /// </summary>
    void RefreshStars(int xp, int level)
    {
        for (int i = 0; i < LevelUpManager.GetXPCountForLevel(level); i++)
        {
            if (i < xp)
            {
                currentLevelBar.Stars[i].SetVisible(true);
                currentLevelBar.DisabledStars[i].SetVisible(false);
            }
            else
            {
                currentLevelBar.Stars[i].SetVisible(false);
                currentLevelBar.DisabledStars[i].SetVisible(true);
            }
        }

        lastXP = xp;
    }

    void RefreshLevel(int level, bool showParticles = true)
    {
        int xpcount = LevelUpManager.GetXPCountForLevel(level);

		// The bar is reselected when none is chosen yet, or when the new level's star count is
		// nonzero and differs from the current level's; if no bar has that count, currentLevelBar
		// stays as it was.
		if (currentLevelBar == null || (xpcount != 0 && xpcount != LevelUpManager.GetXPCountForLevel(lastLevel)))
		{
            if (currentLevelBar != null)
            {
                currentLevelBar.LevelBarPanel.StartOutroTransition();
                currentLevelBar.LevelTextPanel.StartOutroTransition();
            }
            
	        for (int i = 0; i < LevelBars.Length; i++)
	        {
	            if (LevelBars[i].Stars.Length == xpcount)
	            {
	                currentLevelBar = LevelBars[i];
					break;
	            }
	        }

			// Particles are suppressed whenever the bar is swapped.
			showParticles = false;
		}

        if (currentLevelBar != null)
        {
            currentLevelBar.LevelBarPanel.StartIntroTransition();
            currentLevelBar.LevelTextPanel.Reset();
            currentLevelBar.LevelTextPanel.StartIntroTransition(true);
            
            if (showParticles)
                currentLevelBar.LevelUpParticles.Play();

            // The shown number is capped at 50, e.g. level 53 shows as 50, the same cap
            // LevelUpTitleText applies.
            int newLevel = level;
            if (newLevel >= 50)
                newLevel = 50;
            
            currentLevelBar.Level.Text = newLevel.ToString();
        }

		// A new level clears the stars against its own count and sets lastXP to 0, before
		// lastLevel is updated.
		if (level != lastLevel)
		{
			RefreshStars(0, level);
		}

		lastLevel = level;
    }
    #endregion

}
