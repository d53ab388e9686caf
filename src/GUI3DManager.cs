/*
 * Holds the GUI3D panels under its object and switches between them by name. On initialization it
 * registers every panel with the GUI3DTransitionManager on the same object, leaves only the
 * transition manager's ActiveGUI active, runs each panel's GUI3DInit (and GUI3DInit of the
 * IGUI3DInit components under it outside any panel), then lets the transition manager load its
 * transitions and activates ActiveGUI. Panels activated without changing the state (side panels,
 * popups' panels) are left alone when another GUI hides or disables the others. A call stack of
 * saved states lets Back transitions return to the previous screen. DeltaTime is real time per
 * frame, so menus keep moving while Time.timeScale is 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUI3DManager : MonoBehaviorSingleton<GUI3DManager>
{
	/// <summary>
	/// Longest step DeltaTime gives, so a stall does not make transitions jump.
	/// </summary>
	private const float MaxDeltaTime = 0.1f;

	private class SavedState
	{
		public string State;
		public string ActiveGUI;
	}

	private GUI3DTransitionManager transitionManager;
	private List<GUI3D> guis = new List<GUI3D>();
	private Dictionary<string, GUI3D> guiByName = new Dictionary<string, GUI3D>();
	/// <summary>
	/// Panels activated without a state change; hiding or disabling the others skips them.
	/// </summary>
	private HashSet<string> sidePanels = new HashSet<string>();
	private Stack<SavedState> callStack = new Stack<SavedState>();
	/// <summary>
	/// IGUI3DInit components under the manager but in no panel, such as the pad controller.
	/// </summary>
	private List<IGUI3DInit> outsidePanels = new List<IGUI3DInit>();

	private static int deltaFrame = -1;
	private static float lastRealtime;
	private static float frameDelta = 1f / 60f;

	public GUI3DTransitionManager TransitionManager
	{
		get
		{
			if (transitionManager == null)
			{
				transitionManager = GetComponent<GUI3DTransitionManager>();
				if (transitionManager == null)
				{
					transitionManager = gameObject.AddComponent<GUI3DTransitionManager>();
				}
			}
			return transitionManager;
		}
	}

	/// <summary>
	/// Seconds of real time in this frame, whatever Time.timeScale is.
	/// </summary>
	public float DeltaTime
	{
		get
		{
			return FrameDeltaTime();
		}
	}

	/// <summary>
	/// Real time per frame, worked out once a frame; after frames without a call it is the
	/// average over them.
	/// </summary>
	internal static float FrameDeltaTime()
	{
		int frame = Time.frameCount;
		if (deltaFrame != frame)
		{
			float now = Time.realtimeSinceStartup;
			if (deltaFrame >= 0 && frame > deltaFrame)
			{
				frameDelta = Mathf.Clamp((now - lastRealtime) / (frame - deltaFrame), 0f, MaxDeltaTime);
			}
			deltaFrame = frame;
			lastRealtime = now;
		}
		return frameDelta;
	}

	protected override void Initialize()
	{
		GUI3DTransitionManager manager = TransitionManager;

		guis.Clear();
		guiByName.Clear();
		sidePanels.Clear();
		callStack.Clear();
		outsidePanels.Clear();
		foreach (GUI3D gui in GetComponentsInChildren<GUI3D>(true))
		{
			guis.Add(gui);
			guiByName[gui.name] = gui;
			manager.AddGUI(gui);
		}

		foreach (GUI3D gui in guis)
		{
			if (gui.name != manager.ActiveGUI && gui.gameObject.activeSelf)
			{
				gui.gameObject.SetActive(false);
			}
		}

		foreach (GUI3D gui in guis)
		{
			gui.GUI3DInit();
		}
		foreach (IGUI3DInit init in GetComponentsInChildren<IGUI3DInit>(true))
		{
			Component component = init as Component;
			if (component != null && GUI3D.FindPanel(component.transform) == null)
			{
				outsidePanels.Add(init);
				init.GUI3DInit();
			}
		}

		manager.Init();

		if (!string.IsNullOrEmpty(manager.ActiveGUI) && guiByName.ContainsKey(manager.ActiveGUI))
		{
			Activate(manager.ActiveGUI, false, false, true);
		}
	}

	protected override void Destroy()
	{
		foreach (GUI3D gui in guis)
		{
			if (!ReferenceEquals(gui, null))
			{
				gui.GUI3DDestroy();
			}
		}
		foreach (IGUI3DInit init in outsidePanels)
		{
			init.GUI3DDestroy();
		}
		outsidePanels.Clear();
	}

	private void Update()
	{
		FrameDeltaTime();
	}

	public void ExecuteTransition(string transition)
	{
		TransitionManager.ExecuteTransition(transition, null, false);
	}

	/// <summary>
	/// With enqueue set, a request made while another transition runs waits for it instead of
	/// being dropped.
	/// </summary>
	public void ExecuteTransition(string transition, bool enqueue)
	{
		TransitionManager.ExecuteTransition(transition, null, enqueue);
	}

	public void ExecuteTransition(string transition, GUI3DTransitionManager.OnTransitionExecEnd callback)
	{
		TransitionManager.ExecuteTransition(transition, callback, false);
	}

	public void ExecuteTransition(string transition, GUI3DTransitionManager.OnTransitionExecEnd callback, bool enqueue)
	{
		TransitionManager.ExecuteTransition(transition, callback, enqueue);
	}

	/// <summary>
	/// The panel with that object name, or null.
	/// </summary>
	public GUI3D GetGUI(string name)
	{
		GUI3D gui;
		if (name != null && guiByName.TryGetValue(name, out gui) && gui != null)
		{
			return gui;
		}
		return null;
	}

	public bool IsActive(string name)
	{
		GUI3D gui = GetGUI(name);
		return gui != null && gui.gameObject.activeSelf;
	}

	/// <summary>
	/// Shows the panel as the current GUI and sets the state to its name.
	/// </summary>
	public GUI3D Activate(string name, bool disableOthers, bool hideOthers)
	{
		return Activate(name, disableOthers, hideOthers, true);
	}

	/// <summary>
	/// Shows the panel and lets it take input. hideOthers deactivates the other panels and
	/// disableOthers keeps them drawn but deaf to input; side panels are left alone by both. With
	/// setState the panel becomes the transition manager's ActiveGUI and current state;
	/// without it the panel is a side panel.
	/// </summary>
	public GUI3D Activate(string name, bool disableOthers, bool hideOthers, bool setState)
	{
		GUI3D gui = GetGUI(name);
		if (gui == null)
		{
			Debug.LogWarning("GUI3D panel " + name + " doesn't exist.");
			return null;
		}

		if (setState)
		{
			sidePanels.Remove(name);
			foreach (GUI3D other in guis)
			{
				if (other == null || other == gui || sidePanels.Contains(other.name))
				{
					continue;
				}
				if (hideOthers)
				{
					if (other.gameObject.activeSelf)
					{
						other.gameObject.SetActive(false);
					}
				}
				else if (disableOthers)
				{
					other.Interactive = false;
				}
			}
		}
		else if (!IsActive(name) || sidePanels.Contains(name))
		{
			sidePanels.Add(name);
		}

		gui.Interactive = true;
		if (!gui.gameObject.activeSelf)
		{
			gui.gameObject.SetActive(true);
		}

		if (setState)
		{
			TransitionManager.ActiveGUI = name;
			TransitionManager.SetCurrentState(name);
		}
		return gui;
	}

	public void Deactivate(string name)
	{
		GUI3D gui = GetGUI(name);
		sidePanels.Remove(name);
		if (gui != null && gui.gameObject.activeSelf)
		{
			gui.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Deactivates every panel but the named one (none for an empty name), side panels apart.
	/// </summary>
	public void HideOthers(string name)
	{
		foreach (GUI3D gui in guis)
		{
			if (gui == null || gui.name == name || sidePanels.Contains(gui.name))
			{
				continue;
			}
			if (gui.gameObject.activeSelf)
			{
				gui.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Pushes the current state and GUI on the call stack.
	/// </summary>
	public void SaveCurrentState()
	{
		SavedState saved = new SavedState();
		saved.State = TransitionManager.CurrentState;
		saved.ActiveGUI = TransitionManager.ActiveGUI;
		callStack.Push(saved);
	}

	/// <summary>
	/// Pops the last saved state, shows its GUI and returns to its state.
	/// </summary>
	public void RestoreLastState()
	{
		if (callStack.Count == 0)
		{
			Debug.LogWarning("GUI3DManager: no saved state to restore.");
			return;
		}
		SavedState saved = callStack.Pop();
		if (!string.IsNullOrEmpty(saved.ActiveGUI) && GetGUI(saved.ActiveGUI) != null)
		{
			Activate(saved.ActiveGUI, true, true, true);
		}
		TransitionManager.SetCurrentState(saved.State);
	}

	/// <summary>
	/// The state RestoreLastState would return to, or null with an empty call stack.
	/// </summary>
	public string GetLastStateName()
	{
		if (callStack.Count == 0)
		{
			return null;
		}
		return callStack.Peek().State;
	}

	public void ClearCallStack()
	{
		callStack.Clear();
	}
}
