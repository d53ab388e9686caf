/*
 * Raised by a GUI3DOption when another of its checkboxes becomes the checked one.
 */
using UnityEngine;

public class GUI3DOnOptionChangedEvent
{
	public GUI3DOption Target;
	/// <summary>
	/// The checkbox of the option group that is checked now.
	/// </summary>
	public GUI3DCheckbox ActiveCheckbox;
}
