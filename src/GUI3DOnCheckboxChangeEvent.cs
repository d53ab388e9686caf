/*
 * Raised by a GUI3DCheckbox whenever its checked state changes; Checked is the new state.
 */
using UnityEngine;

public class GUI3DOnCheckboxChangeEvent
{
	public GUI3DCheckbox Target;
	public bool Checked;
}
