/*
 * Persistent component that listens for level-up and mob-finished game events and reports matching
 * action ids to SolnoLioTapJoy.Instance.
 */
using UnityEngine;

public class TapjoyActionsManager : MonoBehaviour {

	private const string CompleteFirst3Levels_iOS="TAPJOY_ACTION_ID_COMPLETE_FIRST_3_LEVELS_IOS";
	private const string CompleteFirst3Levels_Android="TAPJOY_ACTION_ID_COMPLETE_FIRST_3_LEVELS_ANDROID";
	private const string CompleteMOB_iOS="TAPJOY_ACTION_ID_COMPLETE_MOB_IOS";
	private const string CompleteMOB_Android="TAPJOY_ACTION_ID_COMPLETE_MOB_ANDROID";

	private void Awake() {
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start () {
		GameEventDispatcher.AddListener("LevelUpEvent", onLevelUp, true);
		GameEventDispatcher.AddListener("mobfinished", onMobFinished, true);
	}

	/// <summary>
	/// Reports only when MobMissionManager says the current mob was won.
	/// </summary>
	private void onMobFinished(object sender, GameEvent e){
		if (MonoBehaviorSingleton<MobMissionManager>.Instance.CurrentMobWon)
		{
			SolnoLioTapJoy.Instance.ActionComplete(CompleteMOB_Android);
		}
	}
	
	/// <summary>
	/// Only reaching exactly level 3 reports an action; an event that isn't a LevelUpEvent is
	/// logged and ignored.
	/// </summary>
	public void onLevelUp(object sender, GameEvent e){
        LevelUpEvent luEvent = e as LevelUpEvent;
		if(luEvent == null) {
			Debug.LogError("Cannot cast from GameEvent to LevelUpEvent");
			return;
		}
		int level = luEvent.Level;
		switch(level){
		case 3:
			SolnoLioTapJoy.Instance.ActionComplete(CompleteFirst3Levels_Android);
			break;
		}
	}
}
