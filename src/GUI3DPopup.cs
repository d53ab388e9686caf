/*
 * One popup window, shown and closed by GUI3DPopupManager by its object name. Before showing,
 * the manager fills Title, TextField and Icon when the popup has them and the call gives them,
 * and puts the call's extra values in Params; scripts on the popup read them in OnEnable. Each
 * entry of Buttons closes the popup with its result when released. CloseEvent is raised with the
 * result when the popup closes.
 */
using System;
using UnityEngine;

public class GUI3DPopup : GUI3DObject
{
	public delegate void OnClose(GUI3DPopupManager.PopupResult result);

	/// <summary>
	/// A control of the popup and the result it closes the popup with.
	/// </summary>
	[Serializable]
	public class ResultButton
	{
		public GUI3DInteractiveObject Button;
		public GUI3DPopupManager.PopupResult Result = GUI3DPopupManager.PopupResult.OK;
	}

	public GUI3DText Title;
	public GUI3DText TextField;
	public GUI3DObject Icon;
	public ResultButton[] Buttons;
	/// <summary>
	/// Extra values of the ShowPopup call that opened the popup; empty when it gave none.
	/// </summary>
	[NonSerialized]
	public object[] Params = new object[0];

	public event OnClose CloseEvent;

	private bool showing;

	public bool IsShowing
	{
		get
		{
			return showing;
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		if (Buttons != null)
		{
			foreach (ResultButton entry in Buttons)
			{
				if (entry != null && entry.Button != null)
				{
					entry.Button.ReleaseEvent -= OnButtonRelease;
					entry.Button.ReleaseEvent += OnButtonRelease;
				}
			}
		}
	}

	private void OnDisable()
	{
		if (Buttons != null)
		{
			foreach (ResultButton entry in Buttons)
			{
				if (entry != null && entry.Button != null)
				{
					entry.Button.ReleaseEvent -= OnButtonRelease;
				}
			}
		}
	}

	private void OnButtonRelease(GUI3DOnReleaseEvent evt)
	{
		if (!showing || Buttons == null)
		{
			return;
		}
		foreach (ResultButton entry in Buttons)
		{
			if (entry != null && entry.Button == evt.Target)
			{
				if (GUI3DPopupManager.Instance != null && GUI3DPopupManager.Instance.CurrentPopup == this)
				{
					GUI3DPopupManager.Instance.CloseCurrentPopup(entry.Result);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Marks the popup shown and activates it, which runs the OnEnable of its scripts.
	/// </summary>
	internal void Open()
	{
		showing = true;
		if (gameObject.activeSelf)
		{
			// Shown again while active: its scripts still get OnEnable to read the new Params.
			gameObject.SetActive(false);
		}
		SetVisible(true);
	}

	/// <summary>
	/// Raises CloseEvent with the result, then deactivates the popup.
	/// </summary>
	internal void Close(GUI3DPopupManager.PopupResult result)
	{
		showing = false;
		if (CloseEvent != null)
		{
			CloseEvent(result);
		}
		SetVisible(false);
	}
}
