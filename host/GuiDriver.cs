/*
 * Lets the host work the game's GUI3D menus: Tap presses the visible control of a name and Release
 * lets it go a frame later, which is a click; Describe lists what the GUI3D screen shows (the
 * active GUI and state, the open popup, the visible controls and the visible texts).
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Host
{
	public static class GuiDriver
	{
		/// <summary>
		/// Presses the first visible (active, visible, enabled) GUI3DInteractiveObject whose
		/// GameObject is named name and that takes the press; false when there is none.
		/// </summary>
		public static bool Tap(string name)
		{
			foreach (GUI3DInteractiveObject control in VisibleControls())
			{
				if (control.gameObject.name == name && control.Press())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The screen position (pixels from the bottom left) of the centre of the visible control
		/// named name, where a finger would put it down; null when there is none.
		/// </summary>
		public static Vector3? Centre(string name)
		{
			foreach (GUI3DInteractiveObject control in VisibleControls())
			{
				if (control.gameObject.name == name)
				{
					Rect r = control.GetScreenRect();
					return new Vector3(r.center.x, r.center.y, 0f);
				}
			}
			return null;
		}

		/// <summary>
		/// Releases the pressed controls of that name, active or not, which clicks them.
		/// </summary>
		public static void Release(string name)
		{
			foreach (Object obj in Object.FindObjectsOfTypeAll(typeof(GUI3DInteractiveObject)))
			{
				GUI3DInteractiveObject control = (GUI3DInteractiveObject)obj;
				if (control != null && control.gameObject.name == name)
				{
					control.Release();
				}
			}
		}

		/// <summary>
		/// One line each: "gui: NAME (state STATE)", "popup: NAME", then "control: NAME" for every
		/// visible control that is not behind the open popup and "text: TEXT" for every visible,
		/// non-empty text, in scene order; what a transition scaled to nothing is left out.
		/// </summary>
		public static string Describe()
		{
			StringBuilder sb = new StringBuilder();
			GUI3DManager manager = Object.FindObjectOfType<GUI3DManager>();
			if (manager != null)
			{
				GUI3DTransitionManager transitions = manager.GetComponent<GUI3DTransitionManager>();
				if (transitions != null)
				{
					sb.AppendLine("gui: " + Name(transitions.ActiveGUI) + " (state " + Name(transitions.CurrentState) + ")");
				}
			}
			else
			{
				sb.AppendLine("gui: none");
			}

			GUI3DPopupManager popups = Object.FindObjectOfType<GUI3DPopupManager>();
			string popup = popups != null && popups.CurrentPopup != null ? popups.CurrentPopupName() : null;
			sb.AppendLine("popup: " + Name(popup));

			foreach (GUI3DInteractiveObject control in VisibleControls())
			{
				if (!control.InOpenPopup() || Shrunk(control))
				{
					continue;
				}
				GUI3DCheckbox checkbox = control as GUI3DCheckbox;
				GUI3DSlider slider = control as GUI3DSlider;
				string state = checkbox != null ? (checkbox.Checked ? " [x]" : " [ ]") : slider != null ? " [" + slider.Progress + "]" : "";
				sb.AppendLine("control: " + control.gameObject.name + state);
			}
			foreach (GUI3DText text in Object.FindObjectsOfType<GUI3DText>())
			{
				if (text.isActiveAndEnabled && text.IsVisible() && !Shrunk(text) && !string.IsNullOrEmpty(text.Text))
				{
					sb.AppendLine("text: " + text.Text.Replace("\n", " / "));
				}
			}
			return sb.ToString();
		}

		private static List<GUI3DInteractiveObject> VisibleControls()
		{
			List<GUI3DInteractiveObject> list = new List<GUI3DInteractiveObject>();
			foreach (GUI3DInteractiveObject control in Object.FindObjectsOfType<GUI3DInteractiveObject>())
			{
				if (control.isActiveAndEnabled && control.IsVisible() && control.CheckEvents)
				{
					list.Add(control);
				}
			}
			return list;
		}

		// hidden by a transition that scaled it, or a panel above it, to nothing
		private static bool Shrunk(Component c)
		{
			return c.transform.lossyScale.x == 0f || c.transform.lossyScale.y == 0f;
		}

		private static string Name(string value)
		{
			return string.IsNullOrEmpty(value) ? "none" : value;
		}
	}
}
