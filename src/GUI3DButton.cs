/*
 * A pressable GUI3D picture. While pressed it shows PressedSkin, when one is set. Releasing it
 * raises ReleaseEvent and then, unless a handler set CancelActions, executes the GUI3DManager
 * transition named ExcuteTransition, when one is set.
 */
using UnityEngine;

public class GUI3DButton : GUI3DInteractiveObject
{
	/// <summary>
	/// Name of the GUI3DManager transition executed on release; empty for none.
	/// </summary>
	public string ExcuteTransition = string.Empty;
	/// <summary>
	/// Skin shown while the button is held down; None keeps the normal skin.
	/// </summary>
	public GUI3DSkinType PressedSkin = GUI3DSkinType.None;

	private GUI3DSkinType normalSkin = GUI3DSkinType.None;
	private bool showingPressed;

	protected override void OnPress(Vector3 position)
	{
		if (PressedSkin != GUI3DSkinType.None && !showingPressed)
		{
			normalSkin = Skin;
			showingPressed = true;
			RefreshMaterial(PressedSkin);
		}
		base.OnPress(position);
	}

	protected override void OnCancelPress()
	{
		RestoreSkin();
		base.OnCancelPress();
	}

	public override void OnRelease()
	{
		RestoreSkin();
		base.OnRelease();
		if (!CancelActions && !string.IsNullOrEmpty(ExcuteTransition))
		{
			GUI3DManager manager = MonoBehaviorSingleton<GUI3DManager>.Instance;
			if (manager != null)
			{
				manager.ExecuteTransition(ExcuteTransition);
			}
		}
		CancelActions = false;
	}

	private void RestoreSkin()
	{
		if (showingPressed)
		{
			showingPressed = false;
			RefreshMaterial(normalSkin);
		}
	}
}
