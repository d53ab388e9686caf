/*
 * The popup that buys an item: AvatarItem opens it by name and shows the item's price in it.
 */
using UnityEngine;

public class BuyPopup : MonoBehaviour
{
	public GUI3DText Price;
}
