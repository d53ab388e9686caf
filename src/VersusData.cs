/*
 * Serializable settings for one versus race, held by a VersusData component: entry requirement,
 * two rewards, the track definition and the tuning for each item placer. Values come from the
 * inspector; the initializers below only set defaults.
 */
using System;
using UnityEngine;

[Serializable]
public class VersusRequirementsData
{
	public VersusRequirementType requirement;
	public int value;
}

[Serializable]
public class VersusRewardData
{
	public RewardsManager.RewardType rewardType;
	public int itemId;
	public int amount;
}
	
[Serializable]
public class VersusBoundaryMarkersPlacerData
{
	/// <summary>
	/// Default marker list; entries may repeat, as "tooth2" does.
	/// </summary>
	public string[] itemIds = new string[] { "tooth1", "tooth2", "tooth2", "tooth2" };
	public float separationBetweenItems = 20.0f;
	public float sidewallDistance = 2.5f;
}
	
[Serializable]
public class VersusTrapsPlacerData
{
	/// <summary>
	/// Differs from the bundle placers below only in its defaults: a 20 meter separation and up to
	/// 40 items per group.
	/// </summary>
	public int averageSeparationMeters = 20;
	public float minDistanceBetweenGroups = 0.0f;
	public float maxDistanceBetweenGroups = 0.0f;
	public float startingDistanceWithoutItems = 300;
	public int maxItemsInGroup = 40;
}

[Serializable]
public class VersusTrapsBundlePlacerTrackData
{
	/// <summary>
	/// The three bundle placer classes share the same fields and the same defaults.
	/// </summary>
	public int averageSeparationMeters = 80;
	public float minDistanceBetweenGroups = 0.0f;
	public float maxDistanceBetweenGroups = 0.0f;
	public float startingDistanceWithoutItems = 300;
	public int maxItemsInGroup = 10;
}

[Serializable]
public class VersusTrapsBundlePlacerCaveWallData
{
	public int averageSeparationMeters = 80;
	public float minDistanceBetweenGroups = 0.0f;
	public float maxDistanceBetweenGroups = 0.0f;
	public float startingDistanceWithoutItems = 300;
	public int maxItemsInGroup = 10;
}

[Serializable]
public class VersusTrapsBundlePlacerCaveCeilingData
{
	public int averageSeparationMeters = 80;
	public float minDistanceBetweenGroups = 0.0f;
	public float maxDistanceBetweenGroups = 0.0f;
	public float startingDistanceWithoutItems = 300;
	public int maxItemsInGroup = 10;
}

[Serializable]
public class VersusNitrosPlacerData
{
	/// <summary>
	/// Same fields as the other placers plus a floor distance range, both bounds defaulting to 0.
	/// </summary>
	public int averageSeparationMeters = 50;
	public float minDistanceBetweenGroups = 0.0f;
	public float maxDistanceBetweenGroups = 0.0f;
	public float startingDistanceWithoutItems = 300;
	public int maxItemsInGroup = 3;
	public float minFloorDistance = 0.0f;
	public float maxFloorDistance = 0.0f;
}

[Serializable]
public class VersusTrackData
{
	/// <summary>
	/// Default chunk id list; seed, length and the other plain fields stay zero or null unless set
	/// in the inspector.
	/// </summary>
	public string[] chunksIds = new string[] { "VersusStart", "VersusEnd", "VersusCurve1", "VersusCurve2",
		"VersusSlope1", "VersusSlope2", "VersusStraight1", "VersusStraight2" };
	public int seed;
	public int length;
	public int finalPositionOffset;
	public string[] itemsIds;
	public string[] itemsTrackBundlesIds;
	public string[] itemsCaveWallBundlesIds;
	public string[] itemsCaveCeilingBundlesIds;
	public WeatherType weather;
	public int weatherLevel;
	public VehicleType vehicle;
}
	
public class VersusData : MonoBehaviour
{
	public string id;

	public VersusRequirementsData requirements;
	public VersusRewardData reward1;
	public VersusRewardData reward2;

	public VersusTrackData track;
	public VersusBoundaryMarkersPlacerData boundaryMarkersPlacer;
	public VersusTrapsPlacerData trapsPlacer;
	public VersusTrapsBundlePlacerTrackData trapsBundlePlacerTrack;
	/// <summary>
	/// Renaming these serialized fields would make Unity drop the values already stored under the
	/// current names.
	/// </summary>
	public VersusTrapsBundlePlacerCaveWallData trapsBundlePacerCaveWall;
	public VersusTrapsBundlePlacerCaveCeilingData trapsBundlePacerCaveCeiling;
	public VersusNitrosPlacerData nitrosPlacer;
}
