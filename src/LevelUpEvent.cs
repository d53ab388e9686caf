/// <summary>
/// Event launched when the player levels up.
/// </summary>
public class LevelUpEvent : GameEvent
{
    /// <summary>
    /// Name of the event.
    /// </summary>
    public const string NAME = "LevelUpEvent";

    /// <summary>
    /// Set only by the constructor; nothing here checks its range.
    /// </summary>
    public int Level;

    public LevelUpEvent(int level)
        : base(NAME)
    {
        // The event name is always NAME, regardless of level.
        Level = level;
    }
}
