/// <summary>
/// Event launched when a versus race finishes.
/// </summary>
public class VersusFinishedEvent : GameEvent
{
    /// <summary>
    /// Event ID for this event.
    /// </summary>
    public const string EVENT_ID = "versusfinished";

    /// <summary>
    /// Constructor.
    /// </summary>
    public VersusFinishedEvent()
        : base(EVENT_ID)
    {
    } 
}
