/*
 * Event with the fixed id npckilled carrying the NPC type and whether it was a Hit or a Smash. The
 * factory keeps one instance and overwrites both fields on every dispatch without resetting them.
 */
using System;

/// <summary>
/// Event launched when an NPC has been killed.
/// </summary>
public class NpcKilledEvent : GameEvent
{
    /// <summary>
    /// Event ID for this event.
    /// </summary>
    public const string EVENT_ID = "npckilled";

    public enum KillType 
    {
        Hit,
        Smash,
    };

    /// <summary>
    /// NpcType.
    /// </summary>
    public NpcType npcType;
    /// <summary>
    /// Kill type.
    /// </summary>
    public KillType killType;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="npcType">Type of the Npc.</param>
    /// <param name="killType">The kill type.</param>
    public NpcKilledEvent(NpcType npcType, KillType killType)
        : base(EVENT_ID)
    {
        this.npcType = npcType;
        this.killType = killType;
    }
}
