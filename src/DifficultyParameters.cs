/*
 * The difficulty of the current run. Reset takes the difficulty selected for the run (remembering
 * the previous one); GetParametersByDifficulty gives the values that depend on it (adrenaline
 * bonuses, reaper speed, carriers) and GetDifficultyByDistance the entry of the distance table
 * the rider has reached.
 */
using UnityEngine;

public class DifficultyParameters : MonoBehaviorSingleton<DifficultyParameters>
{
	/// <summary>
	/// The values that depend on the selected difficulty.
	/// </summary>
	[System.Serializable]
	public class Parameters
	{
		public float adrNearMiss = 5f;
		public float adrNpcSmash = 10f;
		public float adrReaperSpawn = 10f;
		public bool carrierThrowItems = false;
		public float reaperSpeedMultiplier = 1f;
		public int reaperMaxPlayerHitWalls = 3;

		public Parameters(float nearMiss, float npcSmash, float reaperSpawn, bool throwItems, float reaperSpeed, int hitWalls)
		{
			adrNearMiss = nearMiss;
			adrNpcSmash = npcSmash;
			adrReaperSpawn = reaperSpawn;
			carrierThrowItems = throwItems;
			reaperSpeedMultiplier = reaperSpeed;
			reaperMaxPlayerHitWalls = hitWalls;
		}
	}

	/// <summary>
	/// One entry per DifficultyType, in its order.
	/// </summary>
	public Parameters[] parametersByDifficulty = new Parameters[]
	{
		new Parameters(6f, 12f, 12f, false, 0.9f, 4),
		new Parameters(5f, 10f, 10f, true, 1f, 3),
		new Parameters(4f, 8f, 8f, true, 1.1f, 2),
		new Parameters(3f, 6f, 6f, true, 1.2f, 1)
	};

	/// <summary>
	/// Sorted by distance; the last entry at or below the rider's distance applies.
	/// </summary>
	public DifficultyByDistance[] difficultyByDistance = new DifficultyByDistance[]
	{
		new DifficultyByDistance(0f, 30f, 4f, 1f, 0, 0),
		new DifficultyByDistance(1000f, 50f, 3f, 0.9f, 0, 1),
		new DifficultyByDistance(3000f, 70f, 2.5f, 0.8f, 1, 2),
		new DifficultyByDistance(6000f, 85f, 2f, 0.7f, 1, 3)
	};

	private DifficultyType currentDifficulty = DifficultyType.Easy;
	private DifficultyType previousDifficulty = DifficultyType.Easy;

	public DifficultyType CurrentDifficulty { get { return currentDifficulty; } }
	public DifficultyType PreviousDifficulty { get { return previousDifficulty; } }

	public void Reset()
	{
		previousDifficulty = currentDifficulty;
		currentDifficulty = LevelStartPreferences.Difficulty;
	}

	public Parameters GetParametersByDifficulty()
	{
		int index = Mathf.Clamp((int)currentDifficulty, 0, parametersByDifficulty.Length - 1);
		return parametersByDifficulty[index];
	}

	/// <summary>
	/// The entry for the distance the rider has run; null when the table is empty.
	/// </summary>
	public DifficultyByDistance GetDifficultyByDistance()
	{
		if (difficultyByDistance == null || difficultyByDistance.Length == 0)
		{
			return null;
		}
		float distance = 0f;
		if (MonoBehaviorSingleton<TrackManager>.IsAvailable())
		{
			distance = MonoBehaviorSingleton<TrackManager>.Instance.PlayerDistance;
		}
		DifficultyByDistance result = difficultyByDistance[0];
		for (int i = 1; i < difficultyByDistance.Length; i++)
		{
			if (difficultyByDistance[i].distance <= distance)
			{
				result = difficultyByDistance[i];
			}
		}
		return result;
	}
}
