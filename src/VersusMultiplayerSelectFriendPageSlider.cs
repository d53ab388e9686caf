/*
 *  Extended version of the GUI3DPooledPageSlider for the VersusMultiplayerSelectFriend menu
 */
using UnityEngine;

/// <summary>
/// Routes each slider refresh to OnSlide on the friend-selection singleton. ClearQueue empties that
/// screen's request queue.
/// </summary>
public class VersusMultiplayerSelectFriendPageSlider : GUI3DPooledPageSlider<VersusFriendData, VersusMultiplayerSelectFriendPage>
{
	public override void OnRefresh()
	{
		VersusMultiplayerSelectFriendGUI.Instance.OnSlide();
	}
	
	public override void OnPreRefresh()
	{
		
	}
	
	public void ClearQueue()
	{
		VersusMultiplayerSelectFriendGUI.Instance.ClearRequestQueue();
	}
}
