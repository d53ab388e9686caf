/*
 * Shows one of two tutorial prompt buttons with a caption and pulses its scale until the player
 * presses it or the prompt is hidden. Initialize records each button's starting scale, and every
 * animation frame is a multiple of that scale, so Initialize must run before ShowLeft or
 * ShowRight. ShowLeft and ShowRight activate a single button, reset its blink clock and turn on
 * its flag. Update advances the active clock and samples the curve. A press on the blinking
 * button, or a call to Hide, clears the flag so the scale stops changing.
 */
using UnityEngine;

public class TutorialButtonsGUI : MonoBehaviorSingletonGUI3D<TutorialButtonsGUI>
{
    public GUI3DTransition transition;
    public GUI3DButton leftButton;
    public GUI3DText leftText;
    public GUI3DButton rightButton;
    public GUI3DText rightText;
    public AnimationCurve curve;
    public float blinkTime = 1f;

    /// <summary>
    /// These flags gate both the scaling in Update and the reset in the press handlers; ShowLeft
    /// and ShowRight never leave both set.
    /// </summary>
    private bool blinkLeft = false;
    /// <summary>
    /// Base scale captured once in Initialize; it is restored on press and multiplied by the curve
    /// value during blinking.
    /// </summary>
    private Vector3 leftScale;
    private float leftBlinkTime = 0f;
    private bool blinkRight = false;
    private Vector3 rightScale;
    private float rightBlinkTime = 0f;
	protected override void Initialize()
	{
        leftButton.PressEvent += OnLeftButtonPress;
        rightButton.PressEvent += OnRightButtonPress;
        leftScale = leftButton.transform.localScale;
        rightScale = rightButton.transform.localScale;
	}
	protected override void Destroy()
	{
        // Unity's bool test on a UnityEngine.Object is false once the object has been destroyed,
        // so a button that is already gone is skipped instead of dereferenced.
        if (leftButton) leftButton.PressEvent -= OnLeftButtonPress;
        if (rightButton) rightButton.PressEvent -= OnRightButtonPress;
	}
    //
    // Button handlers
    //
    private void OnLeftButtonPress(GUI3DOnPressEvent evt)
    {
        // Only the first press during blinking restores the scale; later presses find the flag
        // cleared and do nothing.
        if (blinkLeft)
        {
            blinkLeft = false;
            leftButton.transform.localScale = leftScale;
        }
    }
    private void OnRightButtonPress(GUI3DOnPressEvent evt)
    {
        if (blinkRight)
        {
            blinkRight = false;
            rightButton.transform.localScale = rightScale;
        }
    }
    //
    // PUBLIC
    // 
    public void ShowLeft(string text)
    {
        transition.StartIntroTransition();
        leftButton.gameObject.SetActive(true);
        rightButton.gameObject.SetActive(false);
        // Scale and clock are reset so a re-shown prompt starts the curve at time 0 rather than
        // resuming mid-pulse.
        leftButton.transform.localScale = leftScale;
        leftBlinkTime = 0f;
        blinkLeft = true;
        blinkRight = false;
        leftText.Text = text;
    }
    public void ShowRight(string text)
    {
        transition.StartIntroTransition();
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(true);
        rightButton.transform.localScale = rightScale;
        rightBlinkTime = 0f;
        blinkLeft = false;
        blinkRight = true;
        rightText.Text = text;
    }
    public void Hide()
    {
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);
        blinkLeft = false;
        blinkRight = false;
        transition.StartOutroTransition();
    }
    //
    // Update
    //
    public void Update()
    {
        if (blinkLeft)
        {
            leftBlinkTime += Time.deltaTime;
            // The curve is sampled at elapsed time divided by blinkTime, with no wrapping here:
            // with blinkTime 1 and 0.25 s elapsed, the scale is base scale times
            // curve.Evaluate(0.25). Past the curve's last key, the AnimationCurve's post-wrap mode
            // decides the value.
            leftButton.transform.localScale = leftScale * curve.Evaluate(leftBlinkTime / blinkTime);
        }

        if (blinkRight)
        {
            rightBlinkTime += Time.deltaTime;
            rightButton.transform.localScale = rightScale * curve.Evaluate(rightBlinkTime / blinkTime);
        }
    }
}
