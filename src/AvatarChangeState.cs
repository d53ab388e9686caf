/// <summary>
/// Event launched when the state of the player changes.
/// </summary>
public class AvatarChangeState : GameEvent
{
    public const string NAME = "AvatarChangeState";

    /// <summary>
    /// Current state of the player
    /// </summary>
    public IAction CurrentState;

    /// <summary>
    /// NAME is stored through the inherited name field. CurrentState stays null until the sender
    /// sets it.
    /// </summary>
    public AvatarChangeState()
    {
        name = NAME;
    }
}
