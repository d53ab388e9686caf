/*
 * The endless track of a normal run: starts with a start segment of the selected location and then
 * picks segments of that location at random, weighted by their probability and fitted to the
 * distance run. Inside a portal it gives the treasure cave segments instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefaultTrackGenerator : TrackGenerator
{
	public const string PORTAL_SEGMENTS = "Portal";

	private static DefaultTrackGenerator instance;

	private LocationType activeLocation = LocationType.FrozenLane;
	private bool portalMode;
	private Segment lastSegment;
	private bool startSegmentGiven;

	public static DefaultTrackGenerator Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (DefaultTrackGenerator)FindObjectOfType(typeof(DefaultTrackGenerator));
			}
			return instance;
		}
	}

	public LocationType ActiveLocation
	{
		get { return activeLocation; }
		set { activeLocation = value; }
	}

	public bool PortalMode
	{
		get { return portalMode; }
	}

	public void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public override void Reset()
	{
		base.Reset();
		lastSegment = null;
		startSegmentGiven = false;
		portalMode = false;
	}

	/// <summary>
	/// Switches between the location's segments and the portal's; the next chunk starts a new
	/// segment.
	/// </summary>
	public void SetPortalMode(bool enabled)
	{
		portalMode = enabled;
		currentSegment = null;
		lastSegment = null;
		startSegmentGiven = false;
	}

	protected override Segment SelectNextSegment(float absoluteDistance)
	{
		Segment[] segments = portalMode ? LoadSegments(PORTAL_SEGMENTS, LocationType.IcyCaves) : LoadSegments(activeLocation.ToString(), activeLocation);
		Segment selected = null;
		if (!startSegmentGiven)
		{
			startSegmentGiven = true;
			List<Segment> starts = new List<Segment>();
			for (int i = 0; i < segments.Length; i++)
			{
				if (segments[i].isStart)
				{
					starts.Add(segments[i]);
				}
			}
			if (starts.Count > 0)
			{
				selected = PickWeighted(starts, absoluteDistance, null);
			}
		}
		if (selected == null)
		{
			List<Segment> regular = new List<Segment>();
			for (int i = 0; i < segments.Length; i++)
			{
				if (!segments[i].isStart)
				{
					regular.Add(segments[i]);
				}
			}
			selected = PickWeighted(regular.Count > 0 ? regular : new List<Segment>(segments), absoluteDistance, lastSegment);
		}
		lastSegment = selected;
		return selected;
	}
}
