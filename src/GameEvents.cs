/// <summary>
/// Events sent in the game.
/// </summary>
public class GameEvents
{
    /// <summary>
    /// The state of the avatar change.
    /// </summary>
    public const string AvatarChangeState = "AvatarChangeState";
}
