/* The controls an avatar reads each frame: steering, jump, brake, vehicle use and swipe. The
 * subclasses fill them in OnUpdateInput (the player from keys and touches, the NPCs from their
 * AI); the one-shot presses stay set until the avatar's fixed step has seen them. */
using UnityEngine;

public class AvatarInput : MonoBehaviour
{
	public float HorizontalRotation;
	public bool Jump;
	public bool JumpDown;
	public bool JumpReleased;
	public bool Brake;
	public bool BrakeSlalom;
	public bool UseVehicle;
	public bool Swipe;
	public float LastJumpPressedTime = -1000f;

	protected Avatar avatar;

	public virtual void Awake()
	{
		avatar = GetComponent<Avatar>();
	}

	public void Update()
	{
		if (PauseManager.Pause)
		{
			return;
		}

		bool wasJumpDown = JumpDown;
		OnUpdateInput();
		if (JumpDown && !wasJumpDown)
		{
			LastJumpPressedTime = Time.time;
		}
	}

	/// <summary>
	/// Called by the avatar after its fixed step: the one-shot presses have been seen.
	/// </summary>
	public void ConsumeOneShotInput()
	{
		JumpDown = false;
		JumpReleased = false;
		Swipe = false;
	}

	public void Reset()
	{
		HorizontalRotation = 0f;
		Jump = false;
		JumpDown = false;
		JumpReleased = false;
		Brake = false;
		BrakeSlalom = false;
		UseVehicle = false;
		Swipe = false;
		LastJumpPressedTime = -1000f;
		OnReset();
	}

	/// <summary>
	/// True when the player asks to skip a wait (a tap, a jump key or Return).
	/// </summary>
	public static bool IsSkipPressed()
	{
		if (Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Joystick1Button0))
		{
			return true;
		}
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.GetTouch(i).phase == TouchPhase.Began)
			{
				return true;
			}
		}
		return Input.GetMouseButtonDown(0);
	}

	protected virtual void OnUpdateInput()
	{
	}

	protected virtual void OnReset()
	{
	}
}
