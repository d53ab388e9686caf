/*
 * Event with the fixed id npcbehind carrying only an NpcType. The factory keeps one instance and
 * overwrites npcType before each dispatch.
 */
using System;

/// <summary>
/// Event launched when an NPC is behind.
/// </summary>
public class NpcBehidEvent : GameEvent
{
    /// <summary>
    /// Event ID for this event.
    /// </summary>
    public const string EVENT_ID = "npcbehind";

    /// <summary>
    /// NpcType.
    /// </summary>
    public NpcType npcType;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="npcType">Type of the Npc.</param>
    public NpcBehidEvent(NpcType npcType)
        : base(EVENT_ID)
    {
        this.npcType = npcType;
    }
}
