/*
 * A box that a click ticks or unticks. It shows CheckedSkin or UncheckedSkin when they are set,
 * and the CheckMark object only while checked. StartCheckStatus is the state it takes when it
 * wakes. A click inside a GUI3DOption lets the option choose; otherwise it toggles and raises
 * CheckboxChangeEvent. Setting Checked from code changes the look without raising the event.
 */
using UnityEngine;

public class GUI3DCheckbox : GUI3DInteractiveObject
{
	public delegate void OnCheckboxChangeEvent(GUI3DOnCheckboxChangeEvent evt);

	public event OnCheckboxChangeEvent CheckboxChangeEvent;

	public bool StartCheckStatus;
	public GUI3DSkinType CheckedSkin = GUI3DSkinType.None;
	public GUI3DSkinType UncheckedSkin = GUI3DSkinType.None;
	public GUI3DObject CheckMark;

	private bool isChecked;
	private bool stateSet;
	private GUI3DOnCheckboxChangeEvent changeEvent = new GUI3DOnCheckboxChangeEvent();

	protected override void Awake()
	{
		base.Awake();
		if (!stateSet)
		{
			Checked = StartCheckStatus;
		}
	}

	public bool Checked
	{
		get
		{
			return isChecked;
		}
		set
		{
			isChecked = value;
			stateSet = true;
			RefreshCheck();
		}
	}

	private void RefreshCheck()
	{
		GUI3DSkinType skin = isChecked ? CheckedSkin : UncheckedSkin;
		if (skin != GUI3DSkinType.None && skin != Skin)
		{
			RefreshMaterial(skin);
		}
		if (CheckMark != null && CheckMark != this)
		{
			CheckMark.SetVisible(isChecked);
		}
	}

	public override void OnClick(Vector3 position)
	{
		GUI3DOption option = GetOption();
		if (option != null)
		{
			option.Select(this);
		}
		else
		{
			Checked = !isChecked;
			RaiseChange();
		}
		base.OnClick(position);
	}

	/// <summary>
	/// Raises CheckboxChangeEvent with the current state.
	/// </summary>
	internal void RaiseChange()
	{
		changeEvent.Target = this;
		changeEvent.Checked = isChecked;
		if (CheckboxChangeEvent != null)
		{
			CheckboxChangeEvent(changeEvent);
		}
	}

	private GUI3DOption GetOption()
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			GUI3DOption option = t.GetComponent<GUI3DOption>();
			if (option != null)
			{
				return option;
			}
		}
		return null;
	}
}
