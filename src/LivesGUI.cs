/*
 * Shows the avatar's lives as a row of icons and redraws them only when the inventory's life count
 * changes. Awake resolves the full and empty skins, and Start finds the inventory; without an
 * inventory, Update does nothing.
 */
using UnityEngine;

public class LivesGUI : MonoBehaviour
{
	private const string skinGroup = "Hud";
	private const string skinLife = "Life_Icon";
	private const string skinEmptyLife = "Empty_Life_Icon";

	public GUI3DObject[] Lives;
	private int lastLives;
	private GUI3DSkinType skinLifeType;
	private GUI3DSkinType skinEmptyLifeType;
	private AvatarInventory playerInventory;

	private void Awake()
	{
		GUI3DSkin skin = GUI3DGlobalParameters.Instance.GetSkin(skinGroup, skinLife);
		skinLifeType = (GUI3DSkinType) skin.id;

		skin = GUI3DGlobalParameters.Instance.GetSkin(skinGroup, skinEmptyLife);
		skinEmptyLifeType = (GUI3DSkinType) skin.id;

		// -1 matches no life count, so the first Update with an inventory always draws the icons.
		lastLives = -1;
	}

	private void Start()
	{
		if (CharHelper.Available)
		{
			playerInventory =  CharHelper.GetAvatar().inventory;
		}
	}

	private void Update()
	{
		if (!playerInventory) return;

		if (lastLives != playerInventory.GetLives())
		{
			lastLives = playerInventory.GetLives();
			UpdateLives(playerInventory.GetLives());
		}
	}

	/// <summary>
	/// With 2 lives, 3 max lives and 5 slots, the slots show full, full, empty, hidden, hidden.
	/// </summary>
	private void UpdateLives(int lives)
	{
		for (int i = 0; i < Lives.Length; i++)
		{
			if (i < lives)
			{
				Lives[i].SetVisible(true);
				Lives[i].RefreshMaterial(skinLifeType);
			}
			else if (i < playerInventory.GetMaxLives())
			{
				Lives[i].SetVisible(true);
				Lives[i].RefreshMaterial(skinEmptyLifeType);
			}
			else
			{
				Lives[i].SetVisible(false);
			}
		}
	}
}
