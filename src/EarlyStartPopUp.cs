/*
 * Offers an early-start boost while the avatar owns any. On enable it shows the owned count and
 * skins the button from the shop item's picture. A click starts GameLogic's early start and plays
 * the outro, and the avatar dying or hitting a wall also closes the popup.
 */
using UnityEngine;


[RequireComponent(typeof(GUI3DTransition))]
public class EarlyStartPopUp : MonoBehaviorSingletonGUI3D<EarlyStartPopUp> {

	public	GUI3DButton	Button;
	public	GUI3DText	Counter;

	private	GUI3DTransition	transition;

	protected override void Initialize() 
	{
		transition = GetComponent<GUI3DTransition>();
	}

	public void OnEnable()
	{		
		ItemInfo itemInfo = Shop.Instance.GetItem((int)ConsumableType.LifeBonus);
		// The click is only subscribed when all three conditions hold, so otherwise the popup
		// appears but pressing it does nothing.
		if (itemInfo !=null && CharHelper.Available && CharHelper.GetAvatar().inventory.GetEarlyStarts() > 0)
		{
			if (Counter != null)
				Counter.Text = "x"+CharHelper.GetAvatar().inventory.GetEarlyStarts().ToString();
			if (Button !=null)
			{
				GUI3DSkinType	skin = GUI3DGlobalParameters.Instance.GetSkinType(itemInfo.PictureGroup, itemInfo.PictureName);

				Button.RefreshMaterial(skin);
				Button.ClickEvent += OnClick;
			}
		}
	}

	public void OnDisable()
	{
		// Removing a handler that was never added is harmless, so this runs unconditionally.
		if (Button !=null)
		{
			Button.ClickEvent -= OnClick;
		}

		transition.StartOnEnable = false;
	}

	public void OnClick(GUI3DOnClickEvent evt)
	{
		if (CharHelper.Available)
		{
			if (Counter != null)
				Counter.Text = "x"+CharHelper.GetAvatar().inventory.GetEarlyStarts().ToString();
			GameLogic.Instance.EarlyStart();
		}
		transition.StartOutroTransition();
	}

	public void Update()
	{
		if(!CharHelper.GetAvatarAlive() || CharHelper.GetAvatarState() == ActionCode.HIT_WALL)
		{
			transition.StartOutroTransition();
		}
	}

	public	void Hide()
	{
		transition.StartOutroTransition();
	}
}
