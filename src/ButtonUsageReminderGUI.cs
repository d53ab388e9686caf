/*
 * Shows a blinking reminder over the left or right control button, with only one visible at a
 * time. Each Show call records the hide delay, restarts that side's blink and hides the other
 * side. Update scales the blinking button by the curve and calls Hide once the delay runs out.
 * Pressing the button stops its blink and restores the scale captured in Initialize.
 */
using UnityEngine;

public class ButtonUsageReminderGUI : MonoBehaviorSingletonGUI3D<ButtonUsageReminderGUI>
{
	public	GUI3DTransition leftButtonTransition;
	public	GUI3DButton leftButton;
	public  GUI3DText leftText;
	
	public	GUI3DTransition rightButtonTransition;
	public	GUI3DButton rightButton;
	public  GUI3DText rightText;
	
	public float blinkTime = 1;
	
	public AnimationCurve	curve;
	
	bool		leftBlink;
	Vector3		leftScale;
	float		leftBlinkTime;
	
	bool		rightBlink;
	Vector3		rightScale;
	float		rightBlinkTime;

	float		hideTime;

	protected override void Initialize() 
	{
		// The scales captured here are the base that blinking multiplies, and the value that
		// presses and new Show calls restore.
		leftScale = leftButton.transform.localScale;
		rightScale = rightButton.transform.localScale;
		
		leftButton.PressEvent += OnLeftButtonPress;
		rightButton.PressEvent += OnRightButtonPress;

		rightButtonTransition.StartOutroTransition();
		leftButtonTransition.StartOutroTransition();
	}

	protected override void Destroy() 
	{
		if(leftButton)
			leftButton.PressEvent -= OnLeftButtonPress;

		if(rightButton)
			rightButton.PressEvent -= OnRightButtonPress;
	}

	void OnLeftButtonPress(GUI3DOnPressEvent evt)
	{
		if (leftBlink)
		{
			leftBlink = false;
			leftButton.transform.localScale = leftScale;
		}
	}
		
	void OnRightButtonPress(GUI3DOnPressEvent evt)
	{
		if (rightBlink)
		{
			rightBlink = false;
			rightButton.transform.localScale = rightScale;
		}
	}
	
	public void ShowLeft(string text, float hideTime)
	{
		leftButtonTransition.StartIntroTransition();
		rightButtonTransition.StartOutroTransition();
		
		leftButton.transform.localScale = leftScale;
		
		leftBlink = true;
		rightBlink = false;
		leftBlinkTime = 0;
		this.hideTime = hideTime;
		
		leftText.Text = text;
	}
	
	public void ShowRight(string text, float hideTime)
	{
		leftButtonTransition.StartOutroTransition();
		rightButtonTransition.StartIntroTransition();
		
		rightButton.transform.localScale = rightScale;
		
		leftBlink = false;
		rightBlink = true;
		rightBlinkTime = 0;	
		this.hideTime = hideTime;
		
		rightText.Text = text;
	}

	public void ShowSprintReminder()
	{
		ShowRight("Hold", 10);
	}
	
	public void Hide()
	{
		leftBlink = false;
		rightBlink = false;		
		leftButtonTransition.StartOutroTransition();
		rightButtonTransition.StartOutroTransition();
	}
	
	public void Update()
	{
		UpdateButtons();
	}
	
	private void UpdateButtons()
	{
		if (leftBlink)
		{
			leftBlinkTime += Time.deltaTime;
			// The curve is sampled at elapsed time divided by blinkTime, so with blinkTime 1 it
			// covers its keys in one second and afterwards follows its wrap mode.
			leftButton.transform.localScale = leftScale * curve.Evaluate(leftBlinkTime / blinkTime);
		}
		
		if (rightBlink)
		{
			rightBlinkTime += Time.deltaTime;
			rightButton.transform.localScale = rightScale * curve.Evaluate(rightBlinkTime / blinkTime);
		}
		
		// A negative delay never counts down, so the reminder stays until hidden. From the default
		// of 0, the first frame calls Hide once, and ShowSprintReminder's delay of 10 hides the
		// reminder after ten seconds.
		if(hideTime >= 0)
		{
			hideTime -= Time.deltaTime;
			if(hideTime < 0)
				Hide();
		}
	}
}
