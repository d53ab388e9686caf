/*
 * A group of GUI3DCheckbox children of which exactly one is checked, like radio buttons. A click
 * on an unchecked box checks it, unchecks the others and raises OptionChangedEvent with it; a
 * click on the checked box changes nothing.
 */
using UnityEngine;

public class GUI3DOption : GUI3DObject
{
	public delegate void OnOptionChangedEvent(GUI3DOnOptionChangedEvent evt);

	public event OnOptionChangedEvent OptionChangedEvent;

	private GUI3DOnOptionChangedEvent changedEvent = new GUI3DOnOptionChangedEvent();

	/// <summary>
	/// The checkboxes of the option, the inactive ones too.
	/// </summary>
	private GUI3DCheckbox[] GetCheckboxes()
	{
		return GetComponentsInChildren<GUI3DCheckbox>(true);
	}

	internal void Select(GUI3DCheckbox selected)
	{
		if (selected.Checked)
		{
			return;
		}
		foreach (GUI3DCheckbox checkbox in GetCheckboxes())
		{
			if (checkbox != selected && checkbox.Checked)
			{
				checkbox.Checked = false;
				checkbox.RaiseChange();
			}
		}
		selected.Checked = true;
		selected.RaiseChange();

		changedEvent.Target = this;
		changedEvent.ActiveCheckbox = selected;
		if (OptionChangedEvent != null)
		{
			OptionChangedEvent(changedEvent);
		}
	}
}
