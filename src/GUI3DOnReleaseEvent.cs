/*
 * Raised by a GUI3DInteractiveObject when a press on it is released over it.
 */
using UnityEngine;

public class GUI3DOnReleaseEvent
{
	public GUI3DInteractiveObject Target;
	public Vector3 Position;
}
