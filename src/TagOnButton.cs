/*
 * Opens the TaggedMission popup when a child button is released, subscribing on enable and
 * unsubscribing on disable.
 */
using UnityEngine;

public class TagOnButton : MonoBehaviour
{
	GUI3DButton button;
	
	void OnEnable()
	{
		if (button == null)
		{
			// The button is found in children the first time either handler runs.
			button = GetComponentInChildren<GUI3DButton>();
		}
		button.ReleaseEvent += OnRelease;		
	}
	
	void OnDisable()
	{
		if (button == null)
		{
			button = GetComponentInChildren<GUI3DButton>();
		}
		button.ReleaseEvent -= OnRelease;
	}
	
	void OnRelease (GUI3DOnReleaseEvent evt)
	{
		GUI3DPopupManager.Instance.ShowPopup("TaggedMission");
	}
}
