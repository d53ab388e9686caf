/*
 * A GUI3D object that reacts to presses. Touches and the left mouse button are hit-tested once a
 * frame against the screen rectangles of the visible objects (the quad of ObjectSize put through
 * the transform and the panel's camera); the frontmost one is pressed, and lifting the finger
 * over it releases it, which is a click. Moving a finger more than DragThreshold pixels hands the
 * touch to the pressed object or its nearest parent that is Draggeable. Press and Release do the
 * same directly, for the host and the pad controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUI3DInteractiveObject : GUI3DObject, IGUI3DInteractiveObject
{
	public delegate void OnPressEvent(GUI3DOnPressEvent evt);
	public delegate void OnReleaseEvent(GUI3DOnReleaseEvent evt);
	public delegate void OnClickEvent(GUI3DOnClickEvent evt);

	/// <summary>
	/// Pixels a finger must move before a press turns into a drag.
	/// </summary>
	private const float DragThreshold = 10f;

	/// <summary>
	/// When false the object ignores presses, but stays drawn.
	/// </summary>
	public bool CheckEvents = true;
	/// <summary>
	/// Set by a release handler to skip the object's own action (a button's transition) for this
	/// release; cleared once the release is handled.
	/// </summary>
	public bool CancelActions;
	/// <summary>
	/// Whether moving a finger pressed on this object (or on objects under it) drags it.
	/// </summary>
	public bool Draggeable;

	public event OnPressEvent PressEvent;
	public event OnReleaseEvent ReleaseEvent;
	public event OnClickEvent ClickEvent;

	protected bool isDragging;

	public bool IsDragging()
	{
		return isDragging;
	}
	protected bool pressed;
	protected Vector3 lastPosition;
	private bool interactionEnabled = true;
	private Color enabledColor = Color.white;
	private static readonly Color DisabledTint = new Color(0.5f, 0.5f, 0.5f, 1f);

	private GUI3DOnPressEvent pressEvent = new GUI3DOnPressEvent();
	private GUI3DOnReleaseEvent releaseEvent = new GUI3DOnReleaseEvent();
	private GUI3DOnClickEvent clickEvent = new GUI3DOnClickEvent();

	/// <summary>
	/// Turns the object's reaction to presses on or off, greying it while off.
	/// </summary>
	public void SetEnable(bool enable)
	{
		if (enable == interactionEnabled)
		{
			return;
		}
		interactionEnabled = enable;
		if (enable)
		{
			color = enabledColor;
		}
		else
		{
			pressed = false;
			enabledColor = color;
			color = enabledColor * DisabledTint;
		}
	}

	/// <summary>
	/// True while the object can be pressed: active, visible, enabled, checking events and on a
	/// panel that takes input.
	/// </summary>
	internal bool CanInteract()
	{
		if (!isActiveAndEnabled || !IsVisible() || !CheckEvents || !interactionEnabled)
		{
			return false;
		}
		GUI3D gui = GetPanel();
		return gui == null || gui.Interactive;
	}

	/// <summary>
	/// Presses the object as a finger would at its centre; false when it cannot be pressed now
	/// (hidden, disabled, not checking events, on a panel that takes no input or outside the open popup).
	/// </summary>
	public bool Press()
	{
		if (!CanInteract() || !InOpenPopup())
		{
			return false;
		}
		PressAt(ScreenCenter());
		return pressed;
	}

	/// <summary>
	/// Releases a press made on the object, which is a click; without a press it does nothing.
	/// </summary>
	public void Release()
	{
		ReleaseAt(lastPosition);
	}

	internal void PressAt(Vector3 position)
	{
		if (!CheckEvents || !interactionEnabled || !isActiveAndEnabled)
		{
			return;
		}
		pressed = true;
		lastPosition = position;
		OnPress(position);
	}

	internal void ReleaseAt(Vector3 position)
	{
		if (!pressed)
		{
			return;
		}
		pressed = false;
		lastPosition = position;
		OnRelease();
		OnClick(position);
	}

	/// <summary>
	/// Drops a press without releasing it, when the finger leaves the object.
	/// </summary>
	internal void CancelPress()
	{
		if (pressed)
		{
			pressed = false;
			OnCancelPress();
		}
	}

	protected virtual void OnPress(Vector3 position)
	{
		pressEvent.Target = this;
		pressEvent.Position = position;
		if (PressEvent != null)
		{
			PressEvent(pressEvent);
		}
	}

	protected virtual void OnCancelPress()
	{
	}

	/// <summary>
	/// Raises ReleaseEvent. Subclasses run their own action after the handlers, unless a handler
	/// set CancelActions.
	/// </summary>
	public virtual void OnRelease()
	{
		releaseEvent.Target = this;
		releaseEvent.Position = lastPosition;
		if (ReleaseEvent != null)
		{
			ReleaseEvent(releaseEvent);
		}
	}

	public virtual void OnClick(Vector3 position)
	{
		clickEvent.Target = this;
		clickEvent.Position = position;
		if (ClickEvent != null)
		{
			ClickEvent(clickEvent);
		}
	}

	/// <summary>
	/// Called with the finger's movement since the last frame, in screen pixels, while dragging.
	/// </summary>
	public virtual void OnDrag(Vector3 relativePosition)
	{
		isDragging = true;
	}

	/// <summary>
	/// Called when a drag ends without a release (the touch was cancelled).
	/// </summary>
	public virtual void OnCancelDrag()
	{
		isDragging = false;
	}

	/// <summary>
	/// The object's quad on the screen, in pixels from the bottom left.
	/// </summary>
	public Rect GetScreenRect()
	{
		GUI3D gui = GetPanel();
		float w = ObjectSize.x * 0.5f;
		float h = ObjectSize.y * 0.5f;
		Vector3[] corners = new Vector3[]
		{
			new Vector3(-w, -h, 0f),
			new Vector3(w, -h, 0f),
			new Vector3(-w, h, 0f),
			new Vector3(w, h, 0f),
		};
		float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
		foreach (Vector3 corner in corners)
		{
			Vector3 world = transform.TransformPoint(corner);
			Vector3 screen = gui != null ? gui.WorldToScreenPoint(world) : new Vector3(world.x + Screen.width * 0.5f, world.y + Screen.height * 0.5f, world.z);
			xMin = Mathf.Min(xMin, screen.x);
			yMin = Mathf.Min(yMin, screen.y);
			xMax = Mathf.Max(xMax, screen.x);
			yMax = Mathf.Max(yMax, screen.y);
		}
		return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
	}

	private Vector3 ScreenCenter()
	{
		Rect r = GetScreenRect();
		return new Vector3(r.x + r.width * 0.5f, r.y + r.height * 0.5f, 0f);
	}

	private bool Contains(Vector3 position)
	{
		if (ObjectSize.x <= 0f || ObjectSize.y <= 0f)
		{
			return false;
		}
		return GetScreenRect().Contains(new Vector2(position.x, position.y));
	}

	private void LateUpdate()
	{
		ProcessInput();
	}

	// ---- touch and mouse input, shared by every interactive object ----

	private class Pointer
	{
		public GUI3DInteractiveObject Target;
		public GUI3DInteractiveObject DragTarget;
		public Vector3 Start;
		public Vector3 Last;
		public bool Dragging;
	}

	private const int MouseId = -1;
	private static int processedFrame = -1;
	private static Dictionary<int, Pointer> pointers = new Dictionary<int, Pointer>();

	private static void ProcessInput()
	{
		if (processedFrame == Time.frameCount)
		{
			return;
		}
		processedFrame = Time.frameCount;

		if (Input.touchCount > 0)
		{
			foreach (Touch touch in Input.touches)
			{
				Vector3 pos = new Vector3(touch.position.x, touch.position.y, 0f);
				HandlePointer(touch.fingerId, touch.phase, pos);
			}
		}
		else
		{
			Vector3 mouse = Input.mousePosition;
			if (Input.GetMouseButtonDown(0))
			{
				HandlePointer(MouseId, TouchPhase.Began, mouse);
			}
			else if (Input.GetMouseButton(0))
			{
				HandlePointer(MouseId, TouchPhase.Moved, mouse);
			}
			else if (Input.GetMouseButtonUp(0))
			{
				HandlePointer(MouseId, TouchPhase.Ended, mouse);
			}
		}
	}

	private static void HandlePointer(int id, TouchPhase phase, Vector3 pos)
	{
		Pointer pointer;
		pointers.TryGetValue(id, out pointer);

		switch (phase)
		{
			case TouchPhase.Began:
			{
				pointer = new Pointer();
				pointer.Start = pointer.Last = pos;
				pointer.Target = HitTest(pos);
				pointers[id] = pointer;
				if (pointer.Target != null)
				{
					pointer.Target.PressAt(pos);
				}
			}
			break;

			case TouchPhase.Moved:
			case TouchPhase.Stationary:
			{
				if (pointer == null)
				{
					return;
				}
				Vector3 delta = pos - pointer.Last;
				pointer.Last = pos;
				if (!pointer.Dragging && pointer.Target != null && (pos - pointer.Start).magnitude > DragThreshold)
				{
					GUI3DInteractiveObject drag = FindDraggable(pointer.Target);
					if (drag != null)
					{
						if (drag != pointer.Target)
						{
							pointer.Target.CancelPress();
						}
						pointer.Dragging = true;
						pointer.DragTarget = drag;
						delta = pos - pointer.Start;
					}
					else if (!pointer.Target.Contains(pos))
					{
						pointer.Target.CancelPress();
						pointer.Target = null;
					}
				}
				if (pointer.Dragging && pointer.DragTarget != null && delta != Vector3.zero)
				{
					pointer.DragTarget.OnDrag(delta);
				}
			}
			break;

			case TouchPhase.Ended:
			{
				if (pointer == null)
				{
					return;
				}
				pointers.Remove(id);
				if (pointer.Dragging && pointer.DragTarget != null)
				{
					GUI3DInteractiveObject drag = pointer.DragTarget;
					drag.pressed = false;
					drag.lastPosition = pos;
					drag.OnRelease();
				}
				else if (pointer.Target != null)
				{
					if (pointer.Target.Contains(pos))
					{
						pointer.Target.ReleaseAt(pos);
					}
					else
					{
						pointer.Target.CancelPress();
					}
				}
			}
			break;

			case TouchPhase.Canceled:
			{
				if (pointer == null)
				{
					return;
				}
				pointers.Remove(id);
				if (pointer.Dragging && pointer.DragTarget != null)
				{
					pointer.DragTarget.pressed = false;
					pointer.DragTarget.OnCancelDrag();
				}
				if (pointer.Target != null)
				{
					pointer.Target.CancelPress();
				}
			}
			break;
		}
	}

	private static GUI3DInteractiveObject FindDraggable(GUI3DInteractiveObject obj)
	{
		for (Transform t = obj.transform; t != null; t = t.parent)
		{
			GUI3DInteractiveObject candidate = t.GetComponent<GUI3DInteractiveObject>();
			if (candidate != null && candidate.Draggeable && candidate.CanInteract())
			{
				return candidate;
			}
		}
		return null;
	}

	/// <summary>
	/// False while a popup is open that the object is not in: then only the popup's objects take a hit.
	/// </summary>
	public bool InOpenPopup()
	{
		return !MonoBehaviorSingleton<GUI3DPopupManager>.IsAvailable() || GUI3DPopupManager.Instance.CurrentPopup == null
			|| transform.IsChildOf(GUI3DPopupManager.Instance.CurrentPopup.transform);
	}

	/// <summary>
	/// The frontmost object under the point: on the deepest camera, then the nearest to it, then
	/// the deepest in the hierarchy. While a popup is open only objects in it are considered.
	/// </summary>
	private static GUI3DInteractiveObject HitTest(Vector3 pos)
	{
		GUI3DInteractiveObject best = null;
		float bestDepth = 0f, bestZ = 0f;
		int bestLevel = 0;
		foreach (GUI3DInteractiveObject obj in FindObjectsOfType<GUI3DInteractiveObject>())
		{
			if (!obj.CanInteract() || !obj.Contains(pos))
			{
				continue;
			}
			if (!obj.InOpenPopup())
			{
				continue;
			}
			GUI3D gui = obj.GetPanel();
			float depth = gui != null && gui.MainCamera != null ? gui.MainCamera.depth : 0f;
			float z = obj.transform.position.z;
			int level = 0;
			for (Transform t = obj.transform; t != null; t = t.parent)
			{
				level++;
			}
			bool better = best == null
				|| depth > bestDepth
				|| (depth == bestDepth && z < bestZ)
				|| (depth == bestDepth && z == bestZ && level > bestLevel);
			if (better)
			{
				best = obj;
				bestDepth = depth;
				bestZ = z;
				bestLevel = level;
			}
		}
		return best;
	}
}
