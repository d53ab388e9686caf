/*
 * Counts a ValueCounterGUI up from zero to the avatar's score.
 */
using UnityEngine;

[RequireComponent(typeof(ValueCounterGUI))]
public class MetersCounter : MonoBehaviour {
	
	public ValueCounterGUI ValueCounter;
	public float TestValue = 1000;
	
	void OnEnable () {
		if( ValueCounter == null ) { ValueCounter = GetComponent<ValueCounterGUI>(); }
		float val = TestValue;

        // This replaces TestValue in every case, so the avatar must be available when the
        // component is enabled.
        val = CharHelper.GetAvatar().score.Score;
		ValueCounter.SetValue ( val );
		ValueCounter.enabled = true;
	}
}
