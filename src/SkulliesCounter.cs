/*
 * Counts a ValueCounterGUI up from zero to the coins collected in the current run.
 */
using UnityEngine;

[RequireComponent(typeof(ValueCounterGUI))]
public class SkulliesCounter : MonoBehaviour {
	
	public ValueCounterGUI ValueCounter;
	public float TestValue = 1000;
	
	void OnEnable () {
		if( ValueCounter == null ) { ValueCounter = GetComponent<ValueCounterGUI>(); }
		// TestValue is shown only when CharHelper returns no avatar flags.
		float val = TestValue;

        if (CharHelper.GetAvatarFlags() != null) {
            val = CharHelper.GetAvatarFlags().collectedCoins;
        }
		// The target is set before the counter is enabled, so its Update counts up from zero.
		ValueCounter.SetValue ( val );
		ValueCounter.enabled = true;
	}
}
