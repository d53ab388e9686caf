/*
 * PopulatePageSlider's making of its items: an instance of the prefab under the page slider, filled
 * in with its item before its scripts wake.
 */
using UnityEngine;

public partial class PopulatePageSlider
{
	/// <summary>
	/// An instance of prefab made a child of the page slider, its T component created for itemInfo.
	/// The instance is inactive: its scripts wake when the page slider's AddItem shows it.
	/// </summary>
	protected T CreatePageSliderItem<T>(ItemInfo itemInfo, GameObject prefab, GUI3DPageSlider slider) where T : PageSliderItem
	{
		bool active = prefab.activeSelf;
		prefab.SetActive(false);
		GameObject go = (GameObject)Instantiate(prefab);
		prefab.SetActive(active);
		go.name = prefab.name;
		go.transform.parent = slider.transform;
		go.layer = slider.gameObject.layer;
		T item = go.GetComponent<T>();
		item.Create(itemInfo, slider);
		return item;
	}
}
