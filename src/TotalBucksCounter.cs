/*
 * Counts a ValueCounterGUI from hard cash before this run to the current hard-cash total.
 */
using UnityEngine;

[RequireComponent(typeof(ValueCounterGUI))]
public class TotalBucksCounter : MonoBehaviour {
	
	public ValueCounterGUI ValueCounter;
	public float TestValue = 1000;
	
	void OnEnable () {
		if( ValueCounter == null ) { ValueCounter = GetComponent<ValueCounterGUI>(); }
        // These fallbacks count from 500 to 1000 when neither game data nor avatar flags exist.
        float fVal = TestValue - 500f;
        float tVal = TestValue;
        if (GameDataBase<GameData>.Instance != null) {
            tVal = GameDataBase<GameData>.Instance.PlayerHardCash;
        }
        if (CharHelper.GetAvatarFlags() != null) {
            // Subtracting this run's bucks gives the starting point. For example, 1200 cash with
            // 200 collected counts from 1000 to 1200.
            fVal = tVal - CharHelper.GetAvatarFlags().collectedBucks;
        }
		ValueCounter.SetValue ( fVal, tVal );
		ValueCounter.enabled = true;
	}
}
