/*
 * Binds the generic serializable factory to segments and to segment data files.
 */
public class SegmentFactory : DefaultDataSerializableFactory<Segment>
{
}

public class SegmentsFileFactory : DefaultDataSerializableFactory<SegmentsFile>
{
}
