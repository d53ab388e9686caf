/*
 * Raised by a GUI3DInteractiveObject when it is pressed, by a touch, the mouse or the host.
 */
using UnityEngine;

public class GUI3DOnPressEvent
{
	public GUI3DInteractiveObject Target;
	public Vector3 Position;
}
