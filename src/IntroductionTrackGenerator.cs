/*
 * The track of the introduction scene: the introduction segments in order, once; the last one is
 * where the introduction's characters are lined up.
 */
using UnityEngine;

public class IntroductionTrackGenerator : TrackGenerator
{
	public const string INTRODUCTION_SEGMENTS = "Introduction";

	private int nextSegmentIndex;

	public override void Reset()
	{
		base.Reset();
		nextSegmentIndex = 0;
	}

	public override bool IsFinished()
	{
		Segment[] segments = LoadSegments(INTRODUCTION_SEGMENTS, LocationType.FrozenLane);
		return nextSegmentIndex >= segments.Length && (currentSegment == null || currentChunkIndex >= currentSegment.chunks.Length);
	}

	protected override Segment SelectNextSegment(float absoluteDistance)
	{
		Segment[] segments = LoadSegments(INTRODUCTION_SEGMENTS, LocationType.FrozenLane);
		if (nextSegmentIndex >= segments.Length)
		{
			return null;
		}
		return segments[nextSegmentIndex++];
	}

	/// <summary>
	/// The last segment of the introduction.
	/// </summary>
	public Segment GetIntroSegment()
	{
		Segment[] segments = LoadSegments(INTRODUCTION_SEGMENTS, LocationType.FrozenLane);
		return segments.Length > 0 ? segments[segments.Length - 1] : null;
	}
}
