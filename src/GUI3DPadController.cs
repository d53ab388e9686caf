/*
 * Lets a game pad drive the GUI3D controls. Pushing the stick or the pad's arrows selects the
 * nearest visible control in that direction (the first one when nothing is selected), which is
 * drawn a little larger; the fire button presses and releases the selected control. A touch or
 * the mouse ends pad mode until the stick moves again. When a popup shows, the selection moves
 * into it (in pad mode) and OnPadRefreshedPopupEvent is raised.
 */
using System;
using UnityEngine;

public class GUI3DPadController : MonoBehaviorSingletonGUI3D<GUI3DPadController>
{
	/// <summary>
	/// How far the stick must be pushed to count as a move.
	/// </summary>
	private const float StickThreshold = 0.5f;
	/// <summary>
	/// Scale of the selected control relative to its own.
	/// </summary>
	public float SelectedScale = 1.1f;

	/// <summary>
	/// Raised after a popup showed and the selection moved into it.
	/// </summary>
	public event Action OnPadRefreshedPopupEvent;

	private bool movedStick;
	private bool stickHeld;
	private GUI3DInteractiveObject selected;
	private Vector3 selectedScale;
	private bool popupListened;

	/// <summary>
	/// The fire button of the pad was pressed this frame.
	/// </summary>
	public static bool CheckPadFire()
	{
		return Input.GetKeyDown(KeyCode.JoystickButton0);
	}

	/// <summary>
	/// True while the pad is in use: the stick moved since the last touch or click.
	/// </summary>
	public bool HasMovedStick()
	{
		return movedStick;
	}

	/// <summary>
	/// Makes obj the selected control.
	/// </summary>
	public void ForceSelect(GUI3DInteractiveObject obj)
	{
		Select(obj);
	}

	protected override void Initialize()
	{
		ListenPopups();
	}

	protected override void Destroy()
	{
		if (popupListened && MonoBehaviorSingleton<GUI3DPopupManager>.IsAvailable())
		{
			GUI3DPopupManager.Instance.OnShowPopup -= OnShowPopup;
		}
		popupListened = false;
		Select(null);
	}

	private void ListenPopups()
	{
		if (!popupListened && MonoBehaviorSingleton<GUI3DPopupManager>.IsAvailable())
		{
			GUI3DPopupManager.Instance.OnShowPopup += OnShowPopup;
			popupListened = true;
		}
	}

	private void OnShowPopup()
	{
		GUI3DPopup popup = GUI3DPopupManager.Instance.CurrentPopup;
		if (movedStick && popup != null && (selected == null || !selected.transform.IsChildOf(popup.transform)))
		{
			Select(FindNext(Vector2.zero, popup.transform));
		}
		if (OnPadRefreshedPopupEvent != null)
		{
			OnPadRefreshedPopupEvent();
		}
	}

	private void Update()
	{
		ListenPopups();

		if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
		{
			movedStick = false;
			Select(null);
			return;
		}

		Vector2 stick = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
		if (stick.magnitude >= StickThreshold)
		{
			if (!stickHeld)
			{
				stickHeld = true;
				movedStick = true;
				Transform popup = null;
				if (MonoBehaviorSingleton<GUI3DPopupManager>.IsAvailable() && GUI3DPopupManager.Instance.CurrentPopup != null)
				{
					popup = GUI3DPopupManager.Instance.CurrentPopup.transform;
				}
				Select(FindNext(selected != null && selected.CanInteract() ? stick : Vector2.zero, popup));
			}
		}
		else
		{
			stickHeld = false;
		}

		if (selected != null && !selected.CanInteract())
		{
			Select(null);
		}

		if (movedStick && selected != null && CheckPadFire())
		{
			GUI3DInteractiveObject target = selected;
			target.Press();
			target.Release();
		}
	}

	/// <summary>
	/// The control nearest to the selected one in the direction, or with no direction the
	/// top-left one; within popup when given.
	/// </summary>
	private GUI3DInteractiveObject FindNext(Vector2 direction, Transform popup)
	{
		Vector2 from = Vector2.zero;
		if (selected != null)
		{
			Rect r = selected.GetScreenRect();
			from = new Vector2(r.x + r.width * 0.5f, r.y + r.height * 0.5f);
		}

		GUI3DInteractiveObject best = null;
		float bestScore = float.MaxValue;
		foreach (GUI3DInteractiveObject obj in FindObjectsOfType<GUI3DInteractiveObject>())
		{
			if (obj == selected || !obj.CanInteract() || obj.Draggeable)
			{
				continue;
			}
			if (popup != null && !obj.transform.IsChildOf(popup))
			{
				continue;
			}
			Rect r = obj.GetScreenRect();
			Vector2 center = new Vector2(r.x + r.width * 0.5f, r.y + r.height * 0.5f);
			float score;
			if (direction == Vector2.zero || selected == null)
			{
				score = center.x - center.y;
			}
			else
			{
				Vector2 offset = center - from;
				float along = Vector2.Dot(offset, direction.normalized);
				if (along <= 0f)
				{
					continue;
				}
				float across = Mathf.Abs(offset.x * direction.normalized.y - offset.y * direction.normalized.x);
				score = along + across * 2f;
			}
			if (score < bestScore)
			{
				bestScore = score;
				best = obj;
			}
		}
		return best != null ? best : selected;
	}

	private void Select(GUI3DInteractiveObject obj)
	{
		if (obj == selected)
		{
			return;
		}
		if (selected != null)
		{
			selected.transform.localScale = selectedScale;
		}
		selected = obj;
		if (selected != null)
		{
			selectedScale = selected.transform.localScale;
			selected.transform.localScale = selectedScale * SelectedScale;
		}
	}
}
