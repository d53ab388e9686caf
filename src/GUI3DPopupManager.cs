/*
 * Shows the GUI3DPopup objects by name, one at a time. ShowPopup fills the popup's title, text,
 * icon and Params from the call and activates it, together with an inactive panel or parent it
 * sits in; while another popup is showing the request waits in a queue. CloseCurrentPopup closes
 * the current popup with a result: its CloseEvent, the caller's callback, callbacks added with
 * AddClosePopUpCallback and an optional extra callback get the result, then the next queued popup
 * shows. Popups are looked up under this object first, then anywhere in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUI3DPopupManager : MonoBehaviorSingleton<GUI3DPopupManager>
{
	public enum PopupResult
	{
		Yes,
		No,
		Cancel,
		OK,
		Success
	}

	public delegate void OnClosePopup(PopupResult result);

	/// <summary>
	/// Raised each time a popup becomes the current one.
	/// </summary>
	public event Action OnShowPopup;

	private class Request
	{
		public string Name;
		public string Text;
		public string Title;
		public bool HasIcon;
		public GUI3DSkinType Icon;
		public OnClosePopup Callback;
		public object[] Params;
	}

	private GUI3DPopup currentPopup;
	private Request currentRequest;
	private List<OnClosePopup> closeCallbacks = new List<OnClosePopup>();
	private List<GameObject> activatedParents = new List<GameObject>();
	private Queue<Request> queue = new Queue<Request>();

	public GUI3DPopup CurrentPopup
	{
		get
		{
			return currentPopup;
		}
	}

	/// <summary>
	/// Object name of the current popup, or an empty string when none is showing.
	/// </summary>
	public string CurrentPopupName()
	{
		return currentPopup != null ? currentPopup.name : string.Empty;
	}

	public bool HasQueuedPopUps()
	{
		return queue.Count > 0;
	}

	/// <summary>
	/// Adds a callback for the close of the current popup only.
	/// </summary>
	public void AddClosePopUpCallback(OnClosePopup callback)
	{
		if (callback != null)
		{
			closeCallbacks.Add(callback);
		}
	}

	public void ShowPopup(string name)
	{
		Show(name, null, null, false, GUI3DSkinType.None, null, null);
	}

	public void ShowPopup(string name, string text)
	{
		Show(name, text, null, false, GUI3DSkinType.None, null, null);
	}

	public void ShowPopup(string name, string text, string title)
	{
		Show(name, text, title, false, GUI3DSkinType.None, null, null);
	}

	public void ShowPopup(string name, string text, OnClosePopup callback)
	{
		Show(name, text, null, false, GUI3DSkinType.None, callback, null);
	}

	public void ShowPopup(string name, string text, string title, OnClosePopup callback)
	{
		Show(name, text, title, false, GUI3DSkinType.None, callback, null);
	}

	public void ShowPopup(string name, OnClosePopup callback)
	{
		Show(name, null, null, false, GUI3DSkinType.None, callback, null);
	}

	public void ShowPopup(string name, OnClosePopup callback, params object[] parameters)
	{
		Show(name, null, null, false, GUI3DSkinType.None, callback, parameters);
	}

	public void ShowPopup(string name, params object[] parameters)
	{
		Show(name, null, null, false, GUI3DSkinType.None, null, parameters);
	}

	public void ShowPopup(string name, GUI3DSkinType icon, OnClosePopup callback, params object[] parameters)
	{
		Show(name, null, null, true, icon, callback, parameters);
	}

	public void ShowPopup(string name, string text, string title, GUI3DSkinType icon, OnClosePopup callback)
	{
		Show(name, text, title, true, icon, callback, null);
	}

	public void ShowPopup(string name, string text, string title, GUI3DSkinType icon, OnClosePopup callback, params object[] parameters)
	{
		Show(name, text, title, true, icon, callback, parameters);
	}

	public void ShowPopup(string name, string text, string title, GUI3DSkinType icon, params object[] parameters)
	{
		Show(name, text, title, true, icon, null, parameters);
	}

	private void Show(string name, string text, string title, bool hasIcon, GUI3DSkinType icon, OnClosePopup callback, object[] parameters)
	{
		Request request = new Request();
		request.Name = name;
		request.Text = text;
		request.Title = title;
		request.HasIcon = hasIcon;
		request.Icon = icon;
		request.Callback = callback;
		request.Params = parameters ?? new object[0];

		if (currentPopup != null)
		{
			queue.Enqueue(request);
			return;
		}
		Open(request);
	}

	private void Open(Request request)
	{
		GUI3DPopup popup = FindPopup(request.Name);
		if (popup == null)
		{
			Debug.LogError("Popup " + request.Name + " doesn't exist.");
			return;
		}

		popup.Params = request.Params;
		if (request.Text != null && popup.TextField != null)
		{
			popup.TextField.Text = request.Text;
		}
		if (request.Title != null && popup.Title != null)
		{
			popup.Title.Text = request.Title;
		}
		if (request.HasIcon && popup.Icon != null)
		{
			popup.Icon.RefreshMaterial(request.Icon);
		}

		currentPopup = popup;
		currentRequest = request;
		closeCallbacks.Clear();
		ActivateParents(popup.transform.parent);
		popup.Open();

		if (OnShowPopup != null)
		{
			OnShowPopup();
		}
	}

	/// <summary>
	/// Activates the inactive objects above the popup, through GUI3DManager for its panels, and
	/// remembers them so closing can deactivate them again.
	/// </summary>
	private void ActivateParents(Transform parent)
	{
		activatedParents.Clear();
		for (Transform t = parent; t != null; t = t.parent)
		{
			if (!t.gameObject.activeSelf)
			{
				activatedParents.Add(t.gameObject);
			}
		}
		for (int i = activatedParents.Count - 1; i >= 0; i--)
		{
			GameObject go = activatedParents[i];
			GUI3D gui = go.GetComponent<GUI3D>();
			if (gui != null && MonoBehaviorSingleton<GUI3DManager>.IsAvailable() && GUI3DManager.Instance.GetGUI(gui.name) == gui)
			{
				GUI3DManager.Instance.Activate(gui.name, false, false, false);
			}
			else
			{
				go.SetActive(true);
			}
		}
	}

	private void DeactivateParents()
	{
		foreach (GameObject go in activatedParents)
		{
			if (go == null)
			{
				continue;
			}
			GUI3D gui = go.GetComponent<GUI3D>();
			if (gui != null && MonoBehaviorSingleton<GUI3DManager>.IsAvailable() && GUI3DManager.Instance.GetGUI(gui.name) == gui)
			{
				GUI3DManager.Instance.Deactivate(gui.name);
			}
			else
			{
				go.SetActive(false);
			}
		}
		activatedParents.Clear();
	}

	private GUI3DPopup FindPopup(string name)
	{
		foreach (GUI3DPopup popup in GetComponentsInChildren<GUI3DPopup>(true))
		{
			if (popup.name == name)
			{
				return popup;
			}
		}
		foreach (UnityEngine.Object obj in FindObjectsOfTypeAll(typeof(GUI3DPopup)))
		{
			GUI3DPopup popup = (GUI3DPopup)obj;
			if (popup.name == name)
			{
				return popup;
			}
		}
		return null;
	}

	public void CloseCurrentPopup(PopupResult result)
	{
		CloseCurrentPopup(result, null);
	}

	/// <summary>
	/// Closes the current popup with the result and then calls callback with it, even when no
	/// popup was showing.
	/// </summary>
	public void CloseCurrentPopup(PopupResult result, OnClosePopup callback)
	{
		GUI3DPopup popup = currentPopup;
		Request request = currentRequest;
		List<OnClosePopup> callbacks = new List<OnClosePopup>(closeCallbacks);

		currentPopup = null;
		currentRequest = null;
		closeCallbacks.Clear();

		if (popup != null)
		{
			popup.Close(result);
			DeactivateParents();

			if (request != null && request.Callback != null)
			{
				request.Callback(result);
			}
			foreach (OnClosePopup closeCallback in callbacks)
			{
				closeCallback(result);
			}
		}

		if (callback != null)
		{
			callback(result);
		}

		if (currentPopup == null && queue.Count > 0)
		{
			Open(queue.Dequeue());
		}
	}

	/// <summary>
	/// Hides the popups under this object until they are shown.
	/// </summary>
	protected override void Initialize()
	{
		foreach (GUI3DPopup popup in GetComponentsInChildren<GUI3DPopup>(true))
		{
			if (popup != currentPopup && popup.gameObject.activeSelf)
			{
				popup.gameObject.SetActive(false);
			}
		}
	}

	protected override void Destroy()
	{
		queue.Clear();
		closeCallbacks.Clear();
		currentPopup = null;
		currentRequest = null;
	}
}
