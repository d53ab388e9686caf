/*
 * A set of GUI3DTab children of which one is active: its content shows and the others' contents
 * are hidden. SwitchToTab picks a tab by its object name. When enabled with no active tab it
 * switches to DefaultTab, or to the first tab when that is empty.
 */
using UnityEngine;

public class GUI3DTabControl : GUI3DObject
{
	public string DefaultTab = string.Empty;

	private GUI3DTab activeTab;

	public GUI3DTab ActiveTab
	{
		get
		{
			return activeTab;
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		if (activeTab == null)
		{
			GUI3DTab[] tabs = GetComponentsInChildren<GUI3DTab>(true);
			if (!string.IsNullOrEmpty(DefaultTab))
			{
				SwitchToTab(DefaultTab);
			}
			else if (tabs.Length > 0)
			{
				SwitchToTab(tabs[0].name);
			}
		}
	}

	public void SwitchToTab(string tabName)
	{
		GUI3DTab selected = null;
		GUI3DTab[] tabs = GetComponentsInChildren<GUI3DTab>(true);
		foreach (GUI3DTab tab in tabs)
		{
			if (tab.name == tabName)
			{
				selected = tab;
				break;
			}
		}
		if (selected == null)
		{
			Debug.LogWarning("Tab " + tabName + " doesn't exist in " + name + ".");
			return;
		}
		foreach (GUI3DTab tab in tabs)
		{
			if (tab != selected)
			{
				tab.SetSelected(false);
			}
		}
		selected.SetSelected(true);
		activeTab = selected;
	}
}
