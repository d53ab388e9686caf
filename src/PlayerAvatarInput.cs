/*
 * Turns raw device input into the avatar's control values on each update. OnUpdateInput clears
 * five left/right side flags and fills them from the mobile path (on Android or iPhone) or the
 * keyboard path. UpdateInputFromFlags then maps the sides onto Jump, Brake or UseVehicle,
 * depending on the active vehicle. The side flags are the only state passed between these steps,
 * so the fill must run before the mapping. ignoreMovementInput is applied last, so it overrides
 * the mapped values.
 */
using System.Collections.Generic;
using UnityEngine;


public class PlayerAvatarInput : AvatarInput
{
	/// <summary>
	/// Fraction of Screen.height a finger must travel vertically to count as a swipe; on a
	/// 1920-pixel-high screen that is more than 633.6 pixels.
	/// </summary>
	const float SWIPE_SCREEN_HEIGHT = 0.33f;
	
    public AnimationCurve Curve;

    public bool UseCurve = false;
    public bool ignoreMovementInput;

    /// <summary>
    /// Per-frame side flags: pressed means held, first time means went down this frame, released
    /// means went up this frame.
    /// </summary>
    private bool rightSidePressed;
    private bool rightSidePressedFirstTime;
    private bool rightSideReleased;
    private bool leftSidePressed;
    private bool leftSidePressedFirstTime;
    /// <summary>
    /// Tilt or axis magnitude that counts as a full turn on mobile; HorizontalRotation is clamped
    /// to it and divided by it, giving -1 to 1.
    /// </summary>
    public float MaxInputAccelerationY = 0.3f;
    /// <summary>
    /// BrakeSlalom needs Brake and an absolute turn above this; a turn of 0.3 qualifies, 0.2 does
    /// not.
    /// </summary>
    public float BrakingSlalomInputDeadZone = 0.25f;
	
    /// <summary>
    /// Start position of each finger, keyed by fingerId, written at Began and read at Ended; a new
    /// Began overwrites the entry.
    /// </summary>
    private Dictionary<int, Vector2> touchStartPositionByFingerId = new Dictionary<int, Vector2>();

    protected override void OnUpdateInput()
    {
        // Cleared first so no side flag carries over from the previous frame.
        rightSidePressed = false;
        rightSidePressedFirstTime = false;
        rightSideReleased = false;
        leftSidePressed = false;
        leftSidePressedFirstTime = false;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UpdateInputMobileFlags();
        }
        else
        {
            UdpateInputKeyboardFlags();
        }

        UpdateInputFromFlags();

        if (ignoreMovementInput)
        {
            HorizontalRotation = 0f;
            Swipe = false;
            UseVehicle = false;
            Jump = false;
            JumpDown = false;
            Brake = false;
            BrakeSlalom = false;
        }
    }

    private void UpdateInputFromFlags()
    {
        // A fuelled vehicle that disallows jumping takes the right side for itself, so Jump stays
        // false.
        if (avatar.ActiveVehicle == null || avatar.ActiveVehicle.allowJumping || !avatar.ActiveVehicle.HasFuel)
        {
            Jump = rightSidePressed;
            // OR-ed with the current value, so an earlier press is kept rather than overwritten by
            // this frame.
            JumpDown = JumpDown || rightSidePressedFirstTime;
            JumpReleased = JumpReleased || rightSideReleased;
        }
        else
        {
            Jump = false;
            JumpDown = false;
            JumpReleased = false;
        }

        if (avatar.ActiveVehicle == null || avatar.ActiveVehicle.allowBraking || !avatar.ActiveVehicle.HasFuel)
        {
            Brake = leftSidePressed;
            BrakeSlalom = Brake && Mathf.Abs(HorizontalRotation) > BrakingSlalomInputDeadZone;
        }
        else
        {
            Brake = false;
            BrakeSlalom = false;
        }

        if (avatar.ActiveVehicle != null && avatar.ActiveVehicle.HasFuel)
        {
            // A side drives the vehicle only when the vehicle has taken it away from jump or
            // brake.
            bool useBooster = !avatar.ActiveVehicle.allowBraking && leftSidePressed;
            bool stop = !avatar.ActiveVehicle.allowJumping && rightSidePressed;

            if (useBooster || stop)
            {
                // Press keeps UseVehicle true on every held frame; Single sets it only on the
                // frame the side went down, so three held frames give true, false, false.
                if (avatar.ActiveVehicle.inputMode == VehicleInputMode.Press)
                {
                    UseVehicle = true;
                }
                else if (avatar.ActiveVehicle.inputMode == VehicleInputMode.Single)
                {
                    if ((useBooster && leftSidePressedFirstTime) || (stop && rightSidePressedFirstTime))
                    {
                        UseVehicle = true;
                    }
                    else
                    {
                        UseVehicle = false;
                    }
                }
            }
            else
            {
                UseVehicle = false;
            }
        }
        else
        {
            UseVehicle = false;
        }

    }

    private void UdpateInputKeyboardFlags()
    {
        if (UseCurve)
            HorizontalRotation = Curve.Evaluate(Input.GetAxisRaw("Horizontal"));
        else
            HorizontalRotation = Input.GetAxisRaw("Horizontal");

        leftSidePressed = Input.GetKey(KeyCode.Z);
        leftSidePressedFirstTime = Input.GetKeyDown(KeyCode.Z);
        rightSidePressed = Input.GetKey(KeyCode.X);
        rightSidePressedFirstTime = Input.GetKeyDown(KeyCode.X);
        rightSideReleased = Input.GetKeyUp(KeyCode.X);
        // OR-ed so a swipe already recorded is not dropped.
        Swipe = Swipe || Input.GetKeyDown(KeyCode.Space);
    }

    private void UpdateInputMobileFlags()
    {
        float horizontal = Input.GetAxisRaw("Horizontal");
        // Deadzone of 10% of the controller input
        float deadzone = 0.1f;
        bool overrideControls = false;
        if (Mathf.Abs(horizontal) < deadzone)
            overrideControls = true;//controller input inside the deadzone is ignored

        // When QualityManager.IsSHIELD() is true, only the axis steers. Otherwise the
        // accelerometer x is added to the axis, and the axis term is multiplied by 0 when its
        // magnitude is below 0.1.
        if (QualityManager.IsSHIELD())
        {
            if (!overrideControls)
            {
                if (UseCurve)
                    HorizontalRotation = Curve.Evaluate(Input.GetAxisRaw("Horizontal"));
                else
                    HorizontalRotation = Input.GetAxisRaw("Horizontal");
            }
            else
            {
                HorizontalRotation = 0;
            }
        }
        else if (UseCurve)
            HorizontalRotation = Curve.Evaluate(Input.acceleration.x) + (Curve.Evaluate(Input.GetAxisRaw("Horizontal")) * (overrideControls ? 0 : 1));
        else
        {
            HorizontalRotation = Input.acceleration.x + (Input.GetAxisRaw("Horizontal") * (overrideControls ? 0 : 1));
        }

        // With MaxInputAccelerationY 0.3, a tilt of 0.45 clamps to 0.3 and becomes 1, while -0.15
        // becomes -0.5.
        HorizontalRotation = Mathf.Sign(HorizontalRotation) * Mathf.Min(Mathf.Abs(HorizontalRotation), MaxInputAccelerationY);
        HorizontalRotation = HorizontalRotation / MaxInputAccelerationY;

        // Provisional value; UpdateInputFromFlags sets UseVehicle again after this.
        if (avatar.ActiveVehicle == null || avatar.ActiveVehicle.inputMode == VehicleInputMode.Press)
            UseVehicle = false;

        if (QualityManager.IsSHIELD())
        {
            // Joystick Button0 is the right side and Button3 the left side; touches are not read
            // on this path.
            rightSidePressed = Input.GetKey(KeyCode.Joystick1Button0);
            rightSidePressedFirstTime = Input.GetKeyDown(KeyCode.Joystick1Button0);
            rightSideReleased = Input.GetKeyUp(KeyCode.Joystick1Button0);
            leftSidePressed = Input.GetKey(KeyCode.Joystick1Button3);
            leftSidePressedFirstTime = Input.GetKeyDown(KeyCode.Joystick1Button3);
        }
        else
        {
            leftSidePressed = Input.GetKey(KeyCode.Z) || Input.GetKey(KeyCode.Joystick1Button3);
            leftSidePressedFirstTime = Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Joystick1Button3);
            rightSidePressed = Input.GetKey(KeyCode.X) || Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Joystick1Button0);
            rightSidePressedFirstTime = Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Joystick1Button0);
            rightSideReleased = Input.GetKeyUp(KeyCode.X) || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Joystick1Button0);

            for (int i = 0; i < Input.touches.Length; i++)
            {
                Touch touch = Input.touches[i];

                // Screen.width / 2 is integer division, so on a 1080-wide screen x above 540 is
                // the right half and everything else is the left.
                if (touch.position.x > Screen.width / 2)
                {
                    rightSidePressed = true;

                    if (touch.phase == TouchPhase.Began)
                    {
                        rightSidePressedFirstTime = true;
                    }
                    else if (touch.phase == TouchPhase.Ended)
                    {
                        rightSideReleased = true;
                    }
                }
                else
                {
                    // The left side records presses only and has no release flag.
                    leftSidePressed = true;

                    if (touch.phase == TouchPhase.Began)
                    {
                        leftSidePressedFirstTime = true;
                    }
                }

                if (touch.phase == TouchPhase.Began)
                {
                    touchStartPositionByFingerId[touch.fingerId] = touch.position;
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    if (touchStartPositionByFingerId.ContainsKey(touch.fingerId))
                    {
                        Vector2 startPosition = touchStartPositionByFingerId[touch.fingerId];
                        Vector2 delta = touch.position - startPosition;

                        // Only vertical travel counts; horizontal movement never triggers a swipe.
                        if (Mathf.Abs(delta.y) > Screen.height * SWIPE_SCREEN_HEIGHT)
                        {
                            Swipe = true;
                        }
                    }
                }
            }
        }
    }

    protected override void OnReset()
    {
        ignoreMovementInput = false;
    }
}
