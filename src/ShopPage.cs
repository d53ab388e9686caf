/*
 * Concrete page type that binds the pooled page to shop items.
 */
using UnityEngine;

public class ShopPage : GUI3DPooledPage<ItemInfo, ShopPage>
{
	
}
