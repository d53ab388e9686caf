/*
 * Each time the popup is enabled, takes an ItemInfo from its first parameter and applies that
 * item's rotation and scale to the popup icon, with identity values as the fallback.
 */
using UnityEngine;

public class PurchasedItemPopup : MonoBehaviour
{
	GUI3DPopup popup;
	ItemInfo item;

	void OnEnable()
	{
		item = null;

		if(popup == null)
			popup = GetComponent<GUI3DPopup>();

		if(popup != null)
		{
			object[] paramsA = popup.Params;
			if(paramsA != null && paramsA.Length > 0 && paramsA[0] is ItemInfo)
			{
				item = (ItemInfo)paramsA[0];
			}

			if(item != null)
			{
				if(item.PopupRotation != 0)
				{
					popup.Icon.transform.localRotation = Quaternion.AngleAxis(item.PopupRotation, Vector3.forward);
				}
				else
				{
					popup.Icon.transform.localRotation = Quaternion.identity;
				}

				if(item.PopupScale != 0)
				{
					// PopupScale is a percentage: 150 gives a uniform scale of 1.5, and 0 counts
					// as unset and gives scale 1.
					popup.Icon.transform.localScale = new Vector3(item.PopupScale/100f, item.PopupScale/100f, item.PopupScale/100f);
				}
				else
				{
					popup.Icon.transform.localScale = Vector3.one;
				}
			}
		}
	}
}
