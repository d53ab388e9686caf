/*
 * Hooks a back button while the component is enabled. On release with no popup showing, it cancels
 * the button's other actions and hides From while showing To.
 */
using UnityEngine;

public class SubsectionBackButtonEnabler : MonoBehaviour
{
	public GUI3DButton SubsectionBackButton;
	public GUI3DObject From;
	public GUI3DObject To;
	
	void OnEnable()
	{
		if (SubsectionBackButton != null)
		{
			SubsectionBackButton.ReleaseEvent += OnRelease;
		}	
	}
	
	void OnDisable()
	{
		if (SubsectionBackButton != null)
		{
			SubsectionBackButton.ReleaseEvent -= OnRelease;
		}	
	}
	
	private void OnRelease(GUI3DOnReleaseEvent evt)
	{
		if (GUI3DPopupManager.Instance == null || GUI3DPopupManager.Instance.CurrentPopup == null)
		{
			SubsectionBackButton.CancelActions = true;
			ResetView();
		}
	}
	
	public void ResetView()
	{
		From.SetVisible(false);
		To.SetVisible(true);
	}
}
