/// <summary>
/// Event launched when the player dies.
/// </summary>
public class PlayerDeadEvent : GameEvent
{
    /// <summary>
    /// Name of the event.
    /// </summary>
    public const string NAME = "PlayerDead";

    /// <summary>
    /// Constructor.
    /// </summary>
    public PlayerDeadEvent()
    {
        // The event name is always NAME, set through the inherited name field, and there is no
        // payload.
        name = NAME;
    }
}
