/*
 * Raised by a GUI3DInteractiveObject when a press is followed by a release on the same object.
 */
using UnityEngine;

public class GUI3DOnClickEvent
{
	public GUI3DInteractiveObject Target;
	/// <summary>
	/// Screen position of the click, or zero when it did not come from a touch.
	/// </summary>
	public Vector3 Position;
}
