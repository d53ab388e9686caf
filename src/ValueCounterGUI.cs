/*
 * Counts a displayed number up toward a target over about Timer seconds using the GUI3DManager's
 * delta time. It raises OnFinalValueReachedEvent and disables itself when the target is reached or
 * SetFinalValue skips to it.
 */
using UnityEngine;

public class ValueCounterGUI : MonoBehaviour {

	public delegate void OnFinalValueReached(ValueCounterGUI counter);

	public OnFinalValueReached OnFinalValueReachedEvent;

	public float Timer = 2f;

	private float val;
	private float interpolation;
	/// <summary>
	/// counter is the value currently shown, val is the target, and interpolation is how much
	/// counter grows per second.
	/// </summary>
	private float counter = 0f;
	private float lastCounter;
	private GUI3DText text;

	void Awake() {
	}

	void OnEnable () {
		if (text == null) {
			text = GetComponent<GUI3DText>();
		}
		text.Text = StringUtil.FormatNumbers((int)counter);
	}

	public void SetFinalValue() {
		counter = val;
		text.Text = StringUtil.FormatNumbers((int)counter);
		if (OnFinalValueReachedEvent != null) OnFinalValueReachedEvent(this);
		// Disabling marks the counter as finished. ResultScreen relies on this to know all
		// counters are done.
		enabled = false;
	}

	public void SetValue(float val) {
		this.val = val;
		// For example, a target of 1000 with Timer 2 grows 500 per second from 0. A target of 0 or
		// less finishes on the first Update.
		interpolation = val / Timer;
		counter = 0;
	}

	public void SetValue(float fromVal, float toVal) {
		this.val = toVal;
		// The rate covers only the span between the two values. For example, 1000 to 1200 with
		// Timer 2 grows 100 per second.
		interpolation = (toVal - fromVal) / Timer;		
		if (text == null) {
			text = GetComponent<GUI3DText>();
		}
		text.Text = StringUtil.FormatNumbers((int)counter);
		counter = fromVal;
	}
	
	void Update () {
		counter += interpolation * MonoBehaviorSingleton<GUI3DManager>.Instance.DeltaTime;
		// Clamping to val keeps the display from overshooting, and the event fires once because
		// the component then disables itself.
		if(counter >= val) {
			counter = val;
			if (OnFinalValueReachedEvent != null) OnFinalValueReachedEvent(this);
			enabled = false;
		}
		
		// The text is rebuilt only when the value has changed.
		if(lastCounter != counter) {
			text.Text = StringUtil.FormatNumbers((int)counter);
			lastCounter = counter;
		}
	}
}
