/// <summary>
/// Event generic for the missions
/// </summary>
public class MissionPointsEvent : GameEvent
{
    // Event ids
    public const string SCORE_POINTS = "scorepoints";

    /// <summary>
    /// Number of points to add.
    /// </summary>
    public int points;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="name">Name of the event.</param>
    /// <param name="points">Points to add.</param>
    public MissionPointsEvent(string name, int points)
        : base(name)
    {
        // Stored as given. The factory rewrites points and Name on its shared instance for each
        // dispatch.
        this.points = points;
    }
}
