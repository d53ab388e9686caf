// Stand-in for the Unity engine's Input: keys, axes, buttons, mouse, touches and acceleration, set
// by the host between frames (Set* methods); "down" and "up" hold for the one frame after a change.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldPrev = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<string> buttons = new HashSet<string>(), buttonsPrev = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touchList = new Touch[0];

		public static Vector3 mousePosition { get; private set; }
		public static Vector3 acceleration { get; private set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static DeviceOrientation deviceOrientation { get; private set; } = DeviceOrientation.LandscapeLeft;
		public static string inputString { get; private set; } = "";
		public static bool anyKey { get { return held.Count > 0 || buttons.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0 || buttonsDown.Count > 0; } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		// the engine's default input settings: the keys and mouse buttons each button answers to
		static readonly Dictionary<string, KeyCode[]> buttonKeys = new Dictionary<string, KeyCode[]>
		{
			{ "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0, KeyCode.JoystickButton0 } },
			{ "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1, KeyCode.JoystickButton1 } },
			{ "Fire3", new[] { KeyCode.LeftShift, KeyCode.Mouse2, KeyCode.JoystickButton2 } },
			{ "Jump", new[] { KeyCode.Space, KeyCode.JoystickButton3 } },
			{ "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.JoystickButton0 } },
			{ "Cancel", new[] { KeyCode.Escape, KeyCode.JoystickButton1 } },
		};
		static bool AnyKey(string name, HashSet<KeyCode> set)
		{
			KeyCode[] keys;
			return buttonKeys.TryGetValue(name, out keys) && keys.Any(set.Contains);
		}
		/// <summary>
		/// A button name that is not set up gives false here, and an unknown axis gives 0. Unity
		/// throws an ArgumentException in both cases.
		/// </summary>
		public static bool GetButton(string name) { return buttons.Contains(name) || AnyKey(name, held); }
		public static bool GetButtonDown(string name) { return buttonsDown.Contains(name) || AnyKey(name, down); }
		public static bool GetButtonUp(string name) { return buttonsUp.Contains(name) || AnyKey(name, up); }
		/// <summary>
		/// There is no smoothing: GetAxis gives the same value as GetAxisRaw, so keyboard axes jump
		/// straight between -1, 0 and 1 where Unity eases them.
		/// </summary>
		public static float GetAxis(string name) { return GetAxisRaw(name); }
		public static float GetAxisRaw(string name)
		{
			if (axes.TryGetValue(name, out float v) && v != 0f) return v;
			if (name == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
			if (name == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
			return 0f;
		}
		/// <summary>
		/// Only host axes and held keys are cleared, so buttons set by the host stay pressed. Unity
		/// resets all axes and buttons.
		/// </summary>
		public static void ResetInputAxes() { axes.Clear(); held.Clear(); }

		static KeyCode KeyFromName(string name)
		{
			if (name.Length == 1 && char.IsLetter(name[0])) return (KeyCode)Enum.Parse(typeof(KeyCode), name.ToUpperInvariant());
			switch (name)
			{
				case "space": return KeyCode.Space;
				case "return": case "enter": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
			}
			KeyCode k;
			// An unknown key name maps to KeyCode.None and so reads as not pressed, while Unity
			// throws an ArgumentException.
			return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
		}

		// ---- set by the host ----
		public static void SetKey(KeyCode key, bool pressed) { if (pressed) held.Add(key); else held.Remove(key); }
		public static void SetButton(string name, bool pressed) { if (pressed) buttons.Add(name); else buttons.Remove(name); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		public static void SetTouches(params Touch[] list) { touchList = list ?? new Touch[0]; }
		public static void SetAcceleration(Vector3 value) { acceleration = value; }

		internal static void BeginFrame()
		{
			down.Clear(); up.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
			foreach (KeyCode k in held) if (!heldPrev.Contains(k)) down.Add(k);
			foreach (KeyCode k in heldPrev) if (!held.Contains(k)) up.Add(k);
			heldPrev.Clear(); heldPrev.UnionWith(held);
			foreach (string b in buttons) if (!buttonsPrev.Contains(b)) buttonsDown.Add(b);
			foreach (string b in buttonsPrev) if (!buttons.Contains(b)) buttonsUp.Add(b);
			buttonsPrev.Clear(); buttonsPrev.UnionWith(buttons);
		}
		internal static void Reset()
		{
			held.Clear(); heldPrev.Clear(); down.Clear(); up.Clear(); buttons.Clear(); buttonsPrev.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
			axes.Clear(); touchList = new Touch[0]; mousePosition = Vector3.zero; acceleration = Vector3.zero;
		}
	}
}
