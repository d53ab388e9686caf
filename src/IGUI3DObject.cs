/*
 * What a GUI3D panel needs from the objects registered with it: the panel they belong to and
 * their visibility.
 */
using UnityEngine;

public interface IGUI3DObject
{
	GUI3D GetPanel();
	void SetVisible(bool visible);
	bool IsVisible();
}
