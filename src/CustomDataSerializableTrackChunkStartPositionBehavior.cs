/// <summary>
/// An empty subclass of CustomDataSerializableBehavior with no members of its own.
/// </summary>
public class CustomDataSerializableTrackChunkStartPositionBehavior : CustomDataSerializableBehavior
{
}
