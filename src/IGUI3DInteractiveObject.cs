/*
 * A GUI3D object that can be pressed and released: touches, the mouse, the pad controller and the
 * host all go through Press and Release. Press tells whether the object took the press.
 */
using UnityEngine;

public interface IGUI3DInteractiveObject : IGUI3DObject
{
	bool Press();
	void Release();
}
