/*
 * The header of one page of a GUI3DTabControl. Clicking it makes the control switch to it, which
 * shows its Content and gives it SelectedSkin (UnselectedSkin when another tab is chosen), when
 * those are set.
 */
using UnityEngine;

public class GUI3DTab : GUI3DInteractiveObject
{
	/// <summary>
	/// What the tab shows while it is the active one.
	/// </summary>
	public GUI3DObject Content;
	public GUI3DSkinType SelectedSkin = GUI3DSkinType.None;
	public GUI3DSkinType UnselectedSkin = GUI3DSkinType.None;

	public override void OnClick(Vector3 position)
	{
		GUI3DTabControl control = GetControl();
		if (control != null)
		{
			control.SwitchToTab(name);
		}
		base.OnClick(position);
	}

	/// <summary>
	/// Shows or hides the content and sets the matching skin.
	/// </summary>
	internal void SetSelected(bool selected)
	{
		if (Content != null && Content != this)
		{
			Content.SetVisible(selected);
		}
		GUI3DSkinType skin = selected ? SelectedSkin : UnselectedSkin;
		if (skin != GUI3DSkinType.None && skin != Skin)
		{
			RefreshMaterial(skin);
		}
	}

	private GUI3DTabControl GetControl()
	{
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			GUI3DTabControl control = t.GetComponent<GUI3DTabControl>();
			if (control != null)
			{
				return control;
			}
		}
		return null;
	}
}
