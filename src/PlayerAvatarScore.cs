/*
 * Turns gameplay events into points and saves the best score. Distance points use a per-location
 * meters value times a multiplier of (difficulty + 1) × adrenaline level. Near misses, NPC kills,
 * traps, destroyed items and item points use difficulty + 1 only. Initialize must run before any
 * points are awarded, because it reads the difficulty and location and subscribes the handlers.
 * OnDestroy unsubscribes the handlers, and Reset rereads difficulty and location.
 */
using UnityEngine;

public class PlayerAvatarScore : MonoBehaviour
{
    [HideInInspector]
    public PlayerAvatar player;
    [HideInInspector]
    public PlayerAvatarAdrenaline adrenaline;
    [HideInInspector]
    public AvatarFlags flags;

    public int Score
    {
        get { return flags.score; }
    }

    public int Highscore
    {
        get
        {
            return (int)GameDataBase<GameData>.Instance.GetHighscore();
        }
    }

    public float MetersValueFrozenLane = 0.25f;
    public float MetersValueIcyCaves = 0.5f;
    public float MetersValueDangerCliffs = 0.25f;

    public int SkullyValue = 25;

    public int NearMissValue = 400;
    public int SlalomNearMissValue = 800;

    public int KillPenguinValue = 200;
    public int KillEskimoValue = 1000;
    public int KillEskimoDoubleValue = 2000;
    public int KillEskimoCarrierValue = 1000;

    public int TriggerTrapValue = 1000;
    public int DestroyTrapValue = 1000;
    public int DestroyBreakableValue = 150;

    /// <summary>
    /// Fractional distance points carried between calls, so small steps still add up.
    /// </summary>
    private float remainderScoreTravelledDistance;

    private int currentDifficulty;
    private LocationType currentLocation;
    private float metersValue;

    private bool firstInit = true;

    public void Initialize()
    {
        currentDifficulty = (int)DifficultyParameters.Instance.CurrentDifficulty;
        currentLocation = DefaultTrackGenerator.Instance.ActiveLocation;
        UpdateMetersValue();

        // Handlers are subscribed only on the first Initialize, so repeated calls add no
        // duplicates.
        if (firstInit)
        {
            firstInit = false;
            adrenaline.NearMissEvent += OnNearMiss;
            GameEventDispatcher.AddListener("npckilled", OnNpcKilled, false);
            GameEventDispatcher.AddListener("traptriggered", OnTrapTriggered, false);
            GameEventDispatcher.AddListener("itemDestroyed", OnItemDestroyed, false);
        }
    }


    public void OnDestroy()
    {
        if (adrenaline)
        {
            adrenaline.GetLevel();
            adrenaline.NearMissEvent -= OnNearMiss;
        }

        GameEventDispatcher.RemoveListener("npckilled", OnNpcKilled);
        GameEventDispatcher.RemoveListener("traptriggered", OnTrapTriggered);
        GameEventDispatcher.RemoveListener("itemDestroyed", OnItemDestroyed);

    }

    public void Reset()
    {
        remainderScoreTravelledDistance = 0;

        currentDifficulty = (int)DifficultyParameters.Instance.CurrentDifficulty;
        currentLocation = DefaultTrackGenerator.Instance.ActiveLocation;
        UpdateMetersValue();
    }

    private void UpdateMetersValue()
    {
        // Locations not listed keep the previous metersValue.
        switch (currentLocation)
        {
            case LocationType.FrozenLane:
                metersValue = MetersValueFrozenLane;
                break;
            case LocationType.IcyCaves:
                metersValue = MetersValueIcyCaves;
                break;
            case LocationType.DangerCliffs:
                metersValue = MetersValueDangerCliffs;
                break;
        }
    }

    public int GetTravelledDistanceScoreMultiplier()
    {
        // Difficulty 0 still multiplies by 1; difficulty 1 with adrenaline level 3 gives 6.
        return (currentDifficulty + 1) * adrenaline.GetLevel();
    }

    public int GetScoreMultiplier()
    {
        return (currentDifficulty + 1);
    }

    public void OnIncreaseTravelledDistance(float amount)
    {
        // Worked example: 2.0 × 0.25 × 6 = 3.0 gives 3 points and carries 0. An amount of 0.5
        // gives 0.75, which awards 0 points now and carries 0.75.
        remainderScoreTravelledDistance += amount * metersValue * GetTravelledDistanceScoreMultiplier();
        int points = (int)remainderScoreTravelledDistance;
        player.AddPoints(points);
        remainderScoreTravelledDistance -= points;
    }

    public void OnCoinsCollected(int amount)
    {
    }

    void OnNearMiss(float obj)
    {
        // A near miss while slaloming is worth SlalomNearMissValue instead of NearMissValue.
        if (player.avatarStateMachine.GetCurrentState() == ActionCode.SLALOMING)
        {
            player.AddPoints(SlalomNearMissValue * GetScoreMultiplier());
        }
        else
        {
            player.AddPoints(NearMissValue * GetScoreMultiplier());
        }
    }


    void OnNpcKilled(object sender, GameEvent e)
    {
        NpcKilledEvent ev = (NpcKilledEvent)e;

        // NPC types not listed award nothing.
        switch (ev.npcType)
        {
            case NpcType.Eskimo:
                player.AddPoints(KillEskimoValue * GetScoreMultiplier());
                break;
            case NpcType.EskimoDouble:
                player.AddPoints(KillEskimoDoubleValue * GetScoreMultiplier());
                break;
            case NpcType.EskimoCarrier:
                player.AddPoints(KillEskimoCarrierValue * GetScoreMultiplier());
                break;
            case NpcType.Penguin:
                player.AddPoints(KillPenguinValue * GetScoreMultiplier());
                break;
        }
    }

    void OnTrapTriggered(object sender, GameEvent e)
    {
        player.AddPoints(TriggerTrapValue * GetScoreMultiplier());
    }

    void OnItemDestroyed(object sender, GameEvent e)
    {
        ItemDestroyedEvent ev = (ItemDestroyedEvent)e;
        // Only traps and breakables score when destroyed.
        switch (ev.item.itemType)
        {
            case ItemType.Trap:
                player.AddPoints(DestroyTrapValue * GetScoreMultiplier());
                break;
            case ItemType.Breakable:
                player.AddPoints(DestroyBreakableValue * GetScoreMultiplier());
                break;
        }
    }

    public void OnItemAddPoints(int points)
    {
        player.AddPoints(points * GetScoreMultiplier());
    }

    public void SaveScore()
    {
        // Highscore rereads the stored value, so after this save it equals the current score.
        if (flags.score > Highscore)
        {
            GameDataBase<GameData>.Instance.SetHighscore(flags.score);
            GameDataBase<GameData>.Instance.HighscoreSent = false;
        }

        if(SolnoLioLeaderboards.Instance != null && Social.localUser.authenticated)
		{
			// After the save above, this branch runs when the stored highscore is not yet marked
			// sent. It reports that highscore with the player's level, which is 1 when there is no
			// game data.
			if (flags.score > Highscore || !GameDataBase<GameData>.Instance.HighscoreSent)
	        {
	            GameDataBase<GameData>.Instance.HighscoreSent = true;

                int level = PlayerAccount.GameData != null ? PlayerAccount.GameData.Level : 1;
				
				SolnoLioLeaderboards.Instance.ReportScore("score", Highscore, level);
	        }
		}
		
        // This report sends the run's own score, not the stored highscore.
        if (Social.localUser.authenticated)
        {
            Social.ReportScore(flags.score, "YOUR_LEADERBOARD_ID", null);
        }
    }            
    
}
