/*
 * A GUI3D panel: one screen of the menus or HUD, laid out in pixels of a reference screen and
 * seen through its camera. GUI3DManager activates and deactivates panels by their object name.
 * GUI3DInit runs GUI3DInit on every IGUI3DInit component under the panel (not under a panel
 * inside it), inactive ones too, and GUI3DDestroy runs GUI3DDestroy on the same components. Objects made at run time (pooled
 * items, pages) are registered with AddGUI3DObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUI3D : MonoBehaviour
{
	public const int DefaultReferenceWidth = 1024;
	public const int DefaultReferenceHeight = 768;

	public int ReferenceScreenWidth = DefaultReferenceWidth;
	public int ReferenceScreenHeight = DefaultReferenceHeight;
	/// <summary>
	/// How objects and transitions of the panel adapt sizes to a screen that differs from the
	/// reference size.
	/// </summary>
	public GUI3DAdjustScale AutoAdjustScale = GUI3DAdjustScale.None;
	/// <summary>
	/// Whether positions given in reference pixels are moved to the real screen.
	/// </summary>
	public bool AutoAdjustPosition;
	/// <summary>
	/// The camera drawing the panel; found among the panel's children and parents when unset.
	/// </summary>
	public Camera MainCamera;

	private IGUI3DInit[] initialized;
	private bool interactive = true;
	private List<IGUI3DObject> objects = new List<IGUI3DObject>();

	private void Awake()
	{
		FindCamera();
	}

	/// <summary>
	/// Runs GUI3DInit on the IGUI3DInit components under the panel, the panel's own included,
	/// active or not. A second call does nothing until GUI3DDestroy.
	/// </summary>
	public void GUI3DInit()
	{
		if (initialized != null)
		{
			return;
		}
		FindCamera();
		List<IGUI3DInit> own = new List<IGUI3DInit>();
		foreach (IGUI3DInit init in GetComponentsInChildren<IGUI3DInit>(true))
		{
			// Components of a panel inside this one belong to that panel.
			Component component = init as Component;
			if (component == null || FindPanel(component.transform) == this)
			{
				own.Add(init);
			}
		}
		initialized = own.ToArray();
		foreach (IGUI3DInit init in initialized)
		{
			init.GUI3DInit();
		}
	}

	/// <summary>
	/// Runs GUI3DDestroy on the components GUI3DInit reached, even if they were destroyed since.
	/// </summary>
	public void GUI3DDestroy()
	{
		if (initialized == null)
		{
			return;
		}
		IGUI3DInit[] list = initialized;
		initialized = null;
		foreach (IGUI3DInit init in list)
		{
			init.GUI3DDestroy();
		}
	}

	/// <summary>
	/// False while another GUI has disabled this one: it stays drawn but ignores input.
	/// </summary>
	internal bool Interactive
	{
		get
		{
			return interactive;
		}
		set
		{
			interactive = value;
		}
	}

	private void FindCamera()
	{
		if (MainCamera != null)
		{
			return;
		}
		MainCamera = GetComponentInChildren<Camera>(true);
		if (MainCamera == null)
		{
			for (Transform t = transform.parent; t != null && MainCamera == null; t = t.parent)
			{
				MainCamera = t.GetComponent<Camera>();
			}
		}
	}

	/// <summary>
	/// Registers an object made at run time under this panel.
	/// </summary>
	public void AddGUI3DObject(IGUI3DObject obj)
	{
		if (obj == null || objects.Contains(obj))
		{
			return;
		}
		objects.Add(obj);
		GUI3DObject guiObject = obj as GUI3DObject;
		if (guiObject != null)
		{
			guiObject.SetPanel(this);
		}
	}

	public void RemoveGUI3DObject(IGUI3DObject obj)
	{
		objects.Remove(obj);
	}

	/// <summary>
	/// Rebuilds the quads of every object under the panel, the registered ones included.
	/// </summary>
	public void ForceRefresh()
	{
		List<GUI3DObject> all = new List<GUI3DObject>(GetComponentsInChildren<GUI3DObject>());
		foreach (IGUI3DObject obj in objects)
		{
			GUI3DObject guiObject = obj as GUI3DObject;
			if (guiObject != null && !all.Contains(guiObject))
			{
				all.Add(guiObject);
			}
		}
		foreach (GUI3DObject guiObject in all)
		{
			if (guiObject != null)
			{
				guiObject.RefreshMaterial(guiObject.Skin, true);
			}
		}
	}

	/// <summary>
	/// Makes a new GameObject, named after the type, holding a component of that GUI3DObject
	/// type, and returns the component.
	/// </summary>
	public static GUI3DObject CreateObject(Type type)
	{
		GameObject go = new GameObject(type.Name);
		return (GUI3DObject)go.AddComponent(type);
	}

	/// <summary>
	/// The nearest panel among t and its parents, active or not.
	/// </summary>
	internal static GUI3D FindPanel(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			GUI3D gui = t.GetComponent<GUI3D>();
			if (gui != null)
			{
				return gui;
			}
		}
		return null;
	}

	/// <summary>
	/// Scale factors from a reference screen to the real one. For example, Stretch from 1024x768
	/// to 2048x1536 gives (2, 2, 1); StretchMinToFitAspect on 1080x1920 gives 1080/768 on both
	/// axes.
	/// </summary>
	internal static Vector3 AdjustFactor(GUI3DAdjustScale mode, float referenceWidth, float referenceHeight)
	{
		Vector3 scale = Vector3.one;
		if (referenceWidth <= 0f || referenceHeight <= 0f)
		{
			return scale;
		}
		switch (mode)
		{
			case GUI3DAdjustScale.Stretch:
				scale.x = Screen.width / referenceWidth;
				scale.y = Screen.height / referenceHeight;
				break;
			case GUI3DAdjustScale.StretchHorizontal:
				scale.x = Screen.width / referenceWidth;
				break;
			case GUI3DAdjustScale.StretchVertical:
				scale.y = Screen.height / referenceHeight;
				break;
			case GUI3DAdjustScale.StretchAverageToFitAspect:
				scale.x = scale.y = ((Screen.width + Screen.height) / 2f) / ((referenceWidth + referenceHeight) / 2f);
				break;
			case GUI3DAdjustScale.StretchMaxToFitAspect:
				scale.x = scale.y = Mathf.Max(Screen.width, Screen.height) / Mathf.Max(referenceWidth, referenceHeight);
				break;
			case GUI3DAdjustScale.StretchMinToFitAspect:
				scale.x = scale.y = Mathf.Min(Screen.width, Screen.height) / Mathf.Min(referenceWidth, referenceHeight);
				break;
		}
		return scale;
	}

	/// <summary>
	/// Where a point of the panel's world appears on the screen, in pixels from the bottom left:
	/// through the panel's camera, or, without one, taking world units as pixels from the centre.
	/// </summary>
	internal Vector3 WorldToScreenPoint(Vector3 world)
	{
		if (MainCamera != null)
		{
			return MainCamera.WorldToScreenPoint(world);
		}
		return new Vector3(world.x + Screen.width * 0.5f, world.y + Screen.height * 0.5f, world.z);
	}
}
