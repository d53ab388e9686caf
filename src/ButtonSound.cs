/*
 * Plays a GUI click when the required interactive object is released, subscribing on enable and
 * unsubscribing on disable so that a disabled button stays silent.
 */
using UnityEngine;

[RequireComponent(typeof(GUI3DInteractiveObject))]
public class ButtonSound : MonoBehaviour {
	
	public	GUI3DInteractiveObject button;

	void OnEnable() 
	{
		if (button == null)
			button = GetComponent<GUI3DInteractiveObject>();
		if (button != null)
			button.ReleaseEvent += OnRelease;
	}	
	
	void OnDisable() 
	{
		if (button == null)
			button = GetComponent<GUI3DInteractiveObject>();
		button.ReleaseEvent -= OnRelease;
	}
	
	/// <summary>
	/// The in-game sound list is checked first; if neither list is active, nothing plays.
	/// </summary>
	void OnRelease(GUI3DOnReleaseEvent evt)
	{
		if (SoundManager.Instance.IsSoundListActive("SoundListInGame"))
		{
			SoundManager.Instance.PlayGui<SndIdInGame>(SndIdInGame.SND_CLICK);
		}
		else if (SoundManager.Instance.IsSoundListActive("SoundListMenu"))
		{
			SoundManager.Instance.PlayGui<SndIdMenu>(SndIdMenu.SND_MENU_CLICK);
		}	

	}
}
