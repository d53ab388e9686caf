/// <summary>
/// Event launched when the player respawn.
/// </summary>
public class PlayerRespawnEvent : GameEvent
{
    /// <summary>
    /// Name of the event.
    /// </summary>
    public const string NAME = "PlayerRespawn";

    /// <summary>
    /// Constructor.
    /// </summary>
    public PlayerRespawnEvent()
    {
        // The event name is always NAME, set through the inherited name field, and there is no
        // payload.
        name = NAME;
    }
}
