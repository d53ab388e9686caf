/*
 * Counts a ValueCounterGUI up from zero to the bucks collected in the current run.
 */
using UnityEngine;

[RequireComponent(typeof(ValueCounterGUI))]
public class BucksCounter : MonoBehaviour {
	
	public ValueCounterGUI ValueCounter;
	public float TestValue = 1000;
	
	void OnEnable () {
		if( ValueCounter == null ) { ValueCounter = GetComponent<ValueCounterGUI>(); }
		// TestValue is shown only when CharHelper returns no avatar flags.
		float val = TestValue;

        if (CharHelper.GetAvatarFlags() != null) {
            val = CharHelper.GetAvatarFlags().collectedBucks;
        }
		// The target is set before the counter is enabled, so its Update starts counting from zero
		// toward val.
		ValueCounter.SetValue ( val );
		ValueCounter.enabled = true;
	}
}
