/// <summary>
/// Event launched when eating a mob.
/// </summary>
public class MobFinishedEvent : GameEvent
{
    /// <summary>
    /// Event ID for this event.
    /// </summary>
    public const string EVENT_ID = "mobfinished";

    /// <summary>
    /// Constructor.
    /// </summary>
    public MobFinishedEvent()
        : base(EVENT_ID)
    {
    } 
}
