/*
 * Carries an item and a tag under the fixed id nearMissEvent. The factory reuses one instance,
 * takes the tag from its caller rather than the item, and clears item after each dispatch.
 */
using UnityEngine;

/// <summary>
/// Event launched when the player is about to collect an item.
/// </summary>
public class NearMissEvent : GameEvent
{
    /// <summary>
    /// Event ID for this event.
    /// </summary>
    public const string EVENT_ID = "nearMissEvent";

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
    public NearMissEvent(Item item, string itemTag)
        : base(EVENT_ID)
    {
        this.item = item;
        this.itemTag = itemTag;
    }
}
