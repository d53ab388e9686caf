/*
 * Makes the attached GUI3DButton reload the versus friend list when released. The button is hidden
 * in Awake, so it stays invisible until other code shows it. The release handler is attached only
 * while the component is enabled.
 */
using UnityEngine;

public class VersusMultiplayerSelectFriendRetryButton : MonoBehaviour
{
	private GUI3DButton button;
	
	private void Awake()
	{
		if (button == null)
		{
			button = GetComponent<GUI3DButton>();
		}
		button.SetVisible (false);
	}
	
	void OnEnable()
	{
		if (button == null)
		{
			button = GetComponent<GUI3DButton>();
		}
		button.ReleaseEvent += new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
	}

	void OnDisable()
	{
		if (button == null)
		{
			button = GetComponent<GUI3DButton>();
		}
		button.ReleaseEvent -= new GUI3DInteractiveObject.OnReleaseEvent(OnRelease);
	}
	
	private void OnRelease(GUI3DOnReleaseEvent evt)
	{
		VersusMultiplayerSelectFriendGUI.Instance.LoadVersusFriends();
	}
}
