/*
 * The endless track of a normal run: starts with a start segment of the selected location and then
 * picks segments of that location at random, weighted by their probability and fitted to the
 * distance run. Inside a portal it gives the treasure cave segments instead. A versus race's track
 * is seeded by the race (the match's seed between friends) and gets the finish line's segment once
 * the race's length is run.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefaultTrackGenerator : TrackGenerator
{
	public const string PORTAL_SEGMENTS = "Portal";
	public const string VERSUS_END = "VersusEnd";

	private static DefaultTrackGenerator instance;

	private LocationType activeLocation = LocationType.FrozenLane;
	private bool portalMode;
	private Segment lastSegment;
	private bool startSegmentGiven;
	private bool versusEndGiven;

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
		versusEndGiven = false;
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
		if (!portalMode && GameModeManager.IsAnyVersusMode())
		{
			VersusData versus = MonoBehaviorSingleton<VersusManager>.Instance.CurrentVersus;
			if (!startSegmentGiven)
			{
				// a versus race runs on its own track: the same for every try and for both racers of a match
				VersusMultiplayerData match = versus as VersusMultiplayerData;
				rnd.Init(match != null && match.matchData != null ? match.matchData.seed : versus.track.seed);
			}
			else if (absoluteDistance >= versus.track.length && !versusEndGiven)
			{
				versusEndGiven = true;
				// the finish line across the track once the race's length is run
				selected = CreatePlainSegment(activeLocation.ToString(), activeLocation);
				selected.id = VERSUS_END;
				selected.itemSets[0].items[0].itemId = ItemIds.VERSUS_END;
				selected.itemSets[0].items[0].chunkIndex = 0;
				selected.itemSets[0].items[0].positionOffset = Vector3.zero;
				lastSegment = selected;
				return selected;
			}
		}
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
