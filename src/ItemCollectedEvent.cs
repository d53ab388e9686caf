/*
 * Carries a collected item and its tag under the fixed id itemCollected. The factory reuses one
 * instance, sets both fields before each dispatch and clears item afterwards.
 */
using UnityEngine;

/// <summary>
/// Event launched when an item has been collected.
/// </summary>
public class ItemCollectedEvent : GameEvent
{
    /// <summary>
    /// Event ID for this event.
    /// </summary>
    public const string EVENT_ID = "itemCollected";

    /// <summary>
    /// Item collected.
    /// </summary>
    public Item item;

    /// <summary>
    /// Tag of the item collected.
    /// </summary>
    public string itemTag;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="item">Item collected.</param>
    public ItemCollectedEvent(Item item, string itemTag)
        : base(EVENT_ID)
    {
        this.item = item;
        this.itemTag = itemTag;
    }
}
