/*
 * Event for a shop item, named by ITEM_BOUGHT or ITEM_CONSUMED. The factory reuses one instance
 * guarded against re-entry, rewriting Name and shopItem per dispatch.
 */
using UnityEngine;

/// <summary>
/// Event generic for the shop items
/// </summary>
public class ShopItemEvent : GameEvent
{
    // Event ids
    public const string ITEM_BOUGHT = "shopitembought";
    public const string ITEM_CONSUMED = "shopitemconsumed";

    /// <summary>
    /// Shop item.
    /// </summary>
    public ItemInfo shopItem;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="name">Name of the event.</param>
    /// <param name="shopItem">Shop Item filled in on dispatch.</param>
    public ShopItemEvent(string name, ItemInfo shopItem)
        : base(name)
    {
        this.shopItem = shopItem;
    }
}
