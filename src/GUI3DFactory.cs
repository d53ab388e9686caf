/*
 * Makes GUI3D objects from code: a plain picture of a skin under a parent.
 */
using UnityEngine;

public class GUI3DFactory
{
	/// <summary>
	/// A new child of parent, at its origin, showing the skin of that group and name at the
	/// skin's size, registered with the parent's panel.
	/// </summary>
	public static GUI3DObject CreateGUI3DObject(GameObject parent, string skinGroup, string skinName)
	{
		GUI3DObject obj = GUI3D.CreateObject(typeof(GUI3DObject));
		obj.gameObject.name = skinName;
		if (parent != null)
		{
			obj.transform.parent = parent.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
			obj.gameObject.layer = parent.layer;
		}
		GUI3D panel = obj.GetPanel();
		if (panel != null)
		{
			panel.AddGUI3DObject(obj);
		}
		obj.RefreshMaterial(GUI3DGlobalParameters.Instance.GetSkinType(skinGroup, skinName), true);
		return obj;
	}
}
