/*
 * A GUI3D object that can be pressed and released: touches, the mouse, the pad controller and the
 * host all go through Press and Release.
 */
using UnityEngine;

public interface IGUI3DInteractiveObject : IGUI3DObject
{
	void Press();
	void Release();
}
