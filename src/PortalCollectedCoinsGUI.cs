/*
 * Shows the avatar's portal coin count and rewrites the text only when the count changes. Show and
 * Hide run the panel's transition.
 */
using UnityEngine;

public class PortalCollectedCoinsGUI : MonoBehaviorSingletonGUI3D<PortalCollectedCoinsGUI>
{
	public GUI3DText text;
	private int lastCoins;
	public GUI3DTransition transition;
	
	public void OnEnable()
	{
		// -1 matches no count, so the text is rewritten on every enable.
		lastCoins = -1;
		UpdateCoins();
	}
	
	private void Update()
	{
		UpdateCoins();
	}
	
	private void UpdateCoins()
	{
		if (!CharHelper.GetAvatar()) return;

		int newCoins = CharHelper.GetAvatarFlags().collectedCoinsPortal;
		if (lastCoins != newCoins)
		{
			text.Text = string.Format("{0}",newCoins);
			lastCoins = newCoins;
		}
	}

	public void Show()
	{
		transition.StartIntroTransition();
	}
	
	public void Hide()
	{
		transition.StartOutroTransition();
	}
}
