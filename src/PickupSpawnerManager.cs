/*
 * Decides which pickup, if any, goes into each item slot of generated track. Reset rolls the
 * per-match chances for bucks and mystery boxes and sets, for every pickup kind, the first
 * absolute track distance at which it may appear. GetNextItemId then tries the kinds in a fixed
 * priority order and returns the first whose gates pass and whose distance has been reached, or an
 * empty string. Each kind owns a next-distance field that ShouldCreateTest moves forward by a
 * random gap only when that kind fires, so Reset must run at match start before slots are queried.
 */
#pragma warning disable 0219,0618,0168
using UnityEngine;

public class PickupSpawnerManager : MonoBehaviorSingleton<PickupSpawnerManager>
{
	// buck
	public int MaxBucksSpawnedPerMatch = 1;
	public int MaxPlayerBucks = 10;
	public float MinDistanceBetweenBucks = 3000.0f;
	public float MaxDistanceBetweenBucks = 12000.0f;
	public float BuckProbabilityMatch = 0.25f;
	/// <summary>
	/// Rolled once per match in Reset; while false, no buck is offered for the whole match.
	/// </summary>
	private bool createBuck = false;
	/// <summary>
	/// Counts bucks placed on the track, not bucks picked up, and is cleared only by Reset.
	/// </summary>
	private int bucksSpawned = 0;
	private float nextBuckDistance;
	
	//mystery box
	public int MaxMysteryBoxesCollectedPerMatch = 1;
	public float MinDistanceBetweenMysteryBoxes = 3000.0f;
	public float MaxDistanceBetweenMysteryBoxes = 6000.0f;
	public float MysteryBoxProbabilityMatch = 0.5f;
	private bool createMysteryBox = false;
	private float nextMysteryBoxDistance;
	
	//life
	public int MaxLifesCollectedPerMatch = 1;
	public float MinDistanceBetweenLifes = 4000.0f;
	public float MaxDistanceBetweenLifes = 8000.0f;
	private float nextLifeDistance;
	
	//shield
	public int MaxShieldsCollectedPerMatch = 1;
	public float MinDistanceBetweenShields = 4000.0f;
	public float MaxDistanceBetweenShields = 8000.0f;
	private float nextShieldDistance;
	
	//treasure
	public float MinDistanceBetweenTreasures = 500.0f;
	public float MaxDistanceBetweenTreasures = 2000.0f;
	private float nextTreasureDistance;
	
	//points
	public float MinDistanceBetweenPoints = 250.0f;
	public float MaxDistanceBetweenPoints = 500.0f;
	private float nextPointsDistance;
	
	//warps
	public float MinDistanceBetweenWarps = 2000.0f;
	public float MaxDistanceBetweenWarps = 6000.0f;
	private float nextWarpDistance;
	
    /// <summary>
    /// Looked up lazily by GetNextItemId, which also caches the avatar's flags and inventory for
    /// the gate checks below.
    /// </summary>
    private PlayerAvatar player;
    private AvatarFlags playerFlags;
    private AvatarInventory playerInventory;

    public void Reset(float startingDistance)
	{
		createMysteryBox = Random.value < MysteryBoxProbabilityMatch;
		createBuck = Random.value < BuckProbabilityMatch;
		bucksSpawned = 0;
		// Each threshold is an absolute track distance: starting at 0 with the buck range 3000 to
		// 12000, the first buck cannot appear before distance 3000.
		nextBuckDistance = startingDistance + Random.Range(MinDistanceBetweenBucks, MaxDistanceBetweenBucks);
		nextMysteryBoxDistance = startingDistance + Random.Range(MinDistanceBetweenMysteryBoxes, MaxDistanceBetweenMysteryBoxes);
		nextLifeDistance = startingDistance + Random.Range(MinDistanceBetweenLifes, MaxDistanceBetweenLifes);
		nextShieldDistance = startingDistance + Random.Range(MinDistanceBetweenShields, MaxDistanceBetweenShields);
		nextTreasureDistance = startingDistance + Random.Range(MinDistanceBetweenTreasures, MaxDistanceBetweenTreasures);
		nextPointsDistance = startingDistance + Random.Range(MinDistanceBetweenPoints, MaxDistanceBetweenPoints);
		nextWarpDistance = startingDistance + Random.Range(MinDistanceBetweenWarps, MaxDistanceBetweenWarps);
	}

	public string GetNextItemId(ItemReference itemReference, TrackChunk chunk)
	{
		if (MonoBehaviorSingleton<TrackManager>.Instance.TutorialActive)
		{
			return string.Empty;
		}

		// The avatar is fetched again whenever the cached reference tests false; until one is
		// found, no pickups are produced.
		if (!player)
		{
			player = CharHelper.GetAvatar();
			if (!player)
			{
				return string.Empty;
			}

			playerFlags = player.flags;
			playerInventory = player.inventory;
		}

		// Order sets priority: once a kind fires, later kinds are not tested for this slot, so
		// their thresholds stay put and they may fire at the next slot instead.
		if (ShouldCreateBuck(itemReference, chunk))
		{
			// Counted here rather than in ShouldCreateBuck so that the cap only counts bucks
			// actually returned.
			bucksSpawned++;
			return "buck";
		}
		
		if (ShouldCreateMysteryBox(itemReference, chunk))
		{
			return "mysterybox";
		}
		
		if (ShouldCreateShield(itemReference, chunk))
		{
			return "shield";
		}

		if (ShouldCreateLife(itemReference, chunk))
		{
			return "Life";
		}
		
		if (ShouldCreateTreasure(itemReference, chunk))
		{
			return "treasure";
		}
		
		if (ShouldCreateWarp(itemReference, chunk))
		{
			return "warp";
		}
		
		if (ShouldCreatePoints(itemReference, chunk))
		{
			// Random.Range with integer bounds excludes the upper bound, so any index from 0 to
			// Length - 1 may be picked.
			return ItemIds.ITEM_IDS_POINTS[Random.Range(0, ItemIds.ITEM_IDS_POINTS.Length)];
		}
		
        return string.Empty;
	}
	
	private bool ShouldCreateMysteryBox(ItemReference itemReference, TrackChunk chunk)
	{
		if (!createMysteryBox)
		{
			return false;
		}

		if (!GameModeManager.AllowItemMysteryBox())
		{
			return false;
		}

		// The cap uses pickups the player has collected, so a box that was spawned but missed does
		// not use it up.
		if (playerFlags.collectedMysteryBoxes >= MaxMysteryBoxesCollectedPerMatch)
		{
			return false;
		}
		
		// Keeps at most one mystery box on the track at a time, as far as TrackManager reports.
		if (MonoBehaviorSingleton<TrackManager>.Instance.HasItemType(ItemType.MysteryBox))
		{
			return false;
		}

		return ShouldCreateTest(itemReference, 
			chunk, 
			ref nextMysteryBoxDistance, 
			MinDistanceBetweenMysteryBoxes, 
			MaxDistanceBetweenMysteryBoxes);
	}

	private bool ShouldCreateBuck(ItemReference itemReference, TrackChunk chunk)
	{
		if (!createBuck)
		{
			return false;
		}

		if (!GameModeManager.AllowItemBuck())
		{
			return false;
		}

		if (bucksSpawned >= MaxBucksSpawnedPerMatch)
		{
			return false;
		}

		// Bucks are withheld once the player already holds MaxPlayerBucks hard cash or more, 10 by
		// default.
		if (PlayerAccount.GameData.PlayerHardCash >= MaxPlayerBucks)
		{
			return false;
		}

		if (MonoBehaviorSingleton<TrackManager>.Instance.HasItemType(ItemType.Buck))
		{
			return false;
		}
		
		return ShouldCreateTest(itemReference, 
			chunk, 
			ref nextBuckDistance, 
			MinDistanceBetweenBucks, 
			MaxDistanceBetweenBucks);
	}

	private bool ShouldCreateShield(ItemReference itemReference, TrackChunk chunk)
	{
		if (!GameModeManager.AllowItemShield())
		{
			return false;
		}

		// No shield is offered while the player still holds one.
		if (playerInventory.GetShields() > 0)
		{
			return false;
		}
		
		if (playerFlags.collectedShields >= MaxShieldsCollectedPerMatch)
		{
			return false;
		}

		if (MonoBehaviorSingleton<TrackManager>.Instance.HasItemType(ItemType.Shield))
		{
			return false;
		}

		return ShouldCreateTest(itemReference, 
			chunk, 
			ref nextShieldDistance, 
			MinDistanceBetweenShields, 
			MaxDistanceBetweenShields);
	}

	private bool ShouldCreateLife(ItemReference itemReference, TrackChunk chunk)
	{
		if (!GameModeManager.AllowItemLife())
		{
			return false;
		}

		if (playerFlags.collectedLifes >= MaxLifesCollectedPerMatch)
		{
			return false;
		}
		
		// Together with the check above, this stops lifes after the first one collected, even if
		// MaxLifesCollectedPerMatch is raised above 1; a value of 0 blocks them entirely.
		if (playerFlags.collectedLifes > 0)
		{
			return false;
		}

		if (MonoBehaviorSingleton<TrackManager>.Instance.HasItemType(ItemType.Life))
		{
			return false;
		}

		return ShouldCreateTest(itemReference, 
			chunk, 
			ref nextLifeDistance, 
			MinDistanceBetweenLifes,
			MaxDistanceBetweenLifes);
	}

	private bool ShouldCreateTreasure(ItemReference itemReference, TrackChunk chunk)
	{
		if (!GameModeManager.AllowItemTreasure())
		{
			return false;
		}

		return ShouldCreateTest(itemReference,
			chunk,
			ref nextTreasureDistance,
			MinDistanceBetweenTreasures,
			MaxDistanceBetweenTreasures);
	}

	private bool ShouldCreatePoints(ItemReference itemReference, TrackChunk chunk)
	{
		if (!GameModeManager.AllowItemPoints())
		{
			return false;
		}

		return ShouldCreateTest(itemReference,
			chunk,
			ref nextPointsDistance,
			MinDistanceBetweenPoints,
			MaxDistanceBetweenPoints);
	}

	private bool ShouldCreateWarp(ItemReference itemReference, TrackChunk chunk)
	{
		if (!GameModeManager.AllowItemPortal())
		{
			return false;
		}

		// No new warp is placed while the player is travelling through a portal.
		if (MonoBehaviorSingleton<TrackManager>.Instance.InsidePortal)
		{
			return false;
		}

		return ShouldCreateTest(itemReference,
			chunk,
			ref nextWarpDistance,
			MinDistanceBetweenWarps,
			MaxDistanceBetweenWarps);
	}

	/// <summary>
	/// Shared distance gate for every pickup kind; returns true and advances nextGeneratedDistance
	/// when the slot lies at or past the threshold, and leaves the threshold unchanged otherwise.
	/// </summary>
	private bool ShouldCreateTest(ItemReference itemReference, 
		TrackChunk chunk,
		ref float nextGeneratedDistance,
		float minDistance, 
		float maxDistance)
	{
        TrackWaypoint trackWaypoint = WaypointInterpolator.InterpolateFromTrackDistance(
			chunk.interpolatedWaypoints,
			itemReference.trackDistance);
		
		// Slot position is the chunk's absolute start plus the interpolated waypoint offset,
		// truncated to whole units: 10000 + 250.7 gives 10250.
		int itemAbsoluteDistance = (int)(chunk.absoluteDistance + trackWaypoint.trackDistanceAbsolute);
		bool create = (itemAbsoluteDistance >= nextGeneratedDistance);
		
		if (create)
		{
			// The next gap is measured from this slot, not from the old threshold: a treasure at
			// 10250 sets the next one between 10750 and 12250.
			nextGeneratedDistance = itemAbsoluteDistance + Random.Range(minDistance, maxDistance);
		}
		
		return create;
	}
}
#pragma warning restore 0219,0618,0168
