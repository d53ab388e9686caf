/*
 * The GUI3D parts the menus are made of, as blank placeholders without art: the GUI camera, the
 * manager's object, panels, buttons, texts, checkboxes, sliders and popups.
 */
using UnityEngine;

namespace Scenes
{
	public static partial class SceneParts
	{
		/// <summary>Size in reference pixels of a button without art.</summary>
		public static readonly Vector2 ButtonSize = new Vector2(200f, 80f);

		/// <summary>
		/// The orthographic camera the GUI3D panels are drawn with: one world unit is one pixel of
		/// the 1024x768 reference screen, drawn over the 3D scene.
		/// </summary>
		public static Camera GuiCamera(Transform parent)
		{
			GameObject go = Child(parent, "GUICamera", new Vector3(0f, 0f, -500f));
			Camera camera = go.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = GUI3D.DefaultReferenceHeight * 0.5f;
			camera.nearClipPlane = 1f;
			camera.farClipPlane = 1000f;
			camera.depth = 10f;
			camera.clearFlags = CameraClearFlags.Depth;
			return camera;
		}

		/// <summary>
		/// The object holding the GUI3DManager, its transition manager (starting at activeGUI), the
		/// popup manager and the pad controller; the panels go under it.
		/// </summary>
		public static GUI3DManager GuiManager(string activeGUI)
		{
			GameObject go = new GameObject("GUI3DManager");
			GUI3DManager manager = go.AddComponent<GUI3DManager>();
			go.AddComponent<GUI3DTransitionManager>().ActiveGUI = activeGUI;
			go.AddComponent<GUI3DPadController>();
			go.AddComponent<GUI3DPopupManager>();
			return manager;
		}

		/// <summary>A GUI3D panel named as the state it shows.</summary>
		public static GUI3D Panel(Transform parent, string name, Camera camera)
		{
			GUI3D panel = Child(parent, name, Vector3.zero).AddComponent<GUI3D>();
			panel.MainCamera = camera;
			return panel;
		}

		/// <summary>A button of type T that runs the transition (none for empty) and clicks.</summary>
		public static T Button<T>(Transform parent, string name, string transition, float x, float y) where T : GUI3DButton
		{
			GameObject go = Child(parent, name, new Vector3(x, y, 0f));
			T button = go.AddComponent<T>();
			button.ObjectSize = ButtonSize;
			button.ExcuteTransition = transition ?? string.Empty;
			go.AddComponent<ButtonSound>().button = button;
			Text(go.transform, "Label", name, Vector3.back);
			return button;
		}

		public static GUI3DButton Button(Transform parent, string name, string transition, float x, float y)
		{
			return Button<GUI3DButton>(parent, name, transition, x, y);
		}

		/// <summary>A text showing value, or the localized text of table and key when given.</summary>
		public static GUI3DText Text(Transform parent, string name, string value, Vector3 position)
		{
			GUI3DText text = Child(parent, name, position).AddComponent<GUI3DText>();
			text.Text = value ?? string.Empty;
			return text;
		}

		public static GUI3DText LocalizedText(Transform parent, string name, string table, string key, Vector3 position)
		{
			GUI3DText text = Child(parent, name, position).AddComponent<GUI3DText>();
			text.LocalizationTable = table;
			text.LocalizationKey = key;
			return text;
		}

		/// <summary>A checkbox with its check mark.</summary>
		public static GUI3DCheckbox Checkbox(Transform parent, string name, float x, float y)
		{
			GameObject go = Child(parent, name, new Vector3(x, y, 0f));
			GUI3DCheckbox checkbox = go.AddComponent<GUI3DCheckbox>();
			checkbox.ObjectSize = new Vector2(64f, 64f);
			checkbox.CheckMark = Child(go.transform, "CheckMark", Vector3.back).AddComponent<GUI3DObject>();
			go.AddComponent<ButtonSound>().button = checkbox;
			Text(go.transform, "Label", name, new Vector3(120f, 0f, -1f));
			return checkbox;
		}

		/// <summary>A slider from 0 to 100 with its thumb.</summary>
		public static GUI3DSlider Slider(Transform parent, string name, float x, float y)
		{
			GameObject go = Child(parent, name, new Vector3(x, y, 0f));
			GUI3DSlider slider = go.AddComponent<GUI3DSlider>();
			slider.ObjectSize = new Vector2(300f, 40f);
			slider.Thumb = Child(go.transform, "Thumb", Vector3.back).AddComponent<GUI3DObject>();
			slider.Thumb.ObjectSize = new Vector2(40f, 40f);
			Text(go.transform, "Label", name, new Vector3(-220f, 0f, -1f));
			return slider;
		}

		/// <summary>
		/// An inactive popup named as GUI3DPopupManager shows it, with a title and a text field.
		/// </summary>
		public static GUI3DPopup Popup(Transform parent, string name, string title, string text)
		{
			GameObject go = Child(parent, name, new Vector3(0f, 0f, -50f));
			GUI3DPopup popup = go.AddComponent<GUI3DPopup>();
			popup.ObjectSize = new Vector2(600f, 400f);
			popup.Title = Text(go.transform, "Title", title, new Vector3(0f, 150f, -1f));
			popup.TextField = Text(go.transform, "Text", text, new Vector3(0f, 40f, -1f));
			popup.Buttons = new GUI3DPopup.ResultButton[0];
			go.SetActive(false);
			return popup;
		}

		/// <summary>A button of the popup that closes it with result.</summary>
		public static GUI3DButton PopupButton(GUI3DPopup popup, string name, GUI3DPopupManager.PopupResult result, float x)
		{
			GUI3DButton button = Button(popup.transform, name, null, x, -140f);
			GUI3DPopup.ResultButton entry = new GUI3DPopup.ResultButton();
			entry.Button = button;
			entry.Result = result;
			GUI3DPopup.ResultButton[] buttons = new GUI3DPopup.ResultButton[popup.Buttons.Length + 1];
			popup.Buttons.CopyTo(buttons, 0);
			buttons[buttons.Length - 1] = entry;
			popup.Buttons = buttons;
			return button;
		}
	}
}
