/*
 * Carries a destroyed item and its tag under the fixed id itemDestroyed. The factory reuses one
 * instance, reads the tag from the item's GameObject and clears item after each dispatch.
 */
using UnityEngine;

/// <summary>
/// Event launched when an item has been destroyed.
/// </summary>
public class ItemDestroyedEvent : GameEvent
{
    /// <summary>
    /// Event ID for this event.
    /// </summary>
    public const string EVENT_ID = "itemDestroyed";

    /// <summary>
    /// Item destroyed.
    /// </summary>
    public Item item;

    /// <summary>
    /// Tag of the item destroyed.
    /// </summary>
    public string itemTag;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="item">Item destroyed.</param>
    /// <param name="itemTag">Tag of the item destroyed.</param>
    public ItemDestroyedEvent(Item item, string itemTag)
        : base(EVENT_ID)
    {
        this.item = item;
        this.itemTag = itemTag;
    }
}
