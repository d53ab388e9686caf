/*
 * The chances of each mission difficulty for one player level: MissionsManager keeps one entry per
 * level and asks it for the difficulty of a new mission. The chances are weights indexed by
 * MissionDifficulty; with none above zero the difficulty is Easy.
 */
using System;
using UnityEngine;
using Metagame;

[Serializable]
public class MissionDifficultyByUserLevel
{
	/// <summary>
	/// Weight of each difficulty, Easy first; { 60, 40 } gives Easy 60% and Normal 40% of the time.
	/// </summary>
	public int[] chances;

	public int GetDifficulty()
	{
		int total = 0;
		if (chances != null)
		{
			for (int i = 0; i < chances.Length && i < MissionsManager.MAX_DIFFICULTY; i++)
			{
				if (chances[i] > 0)
				{
					total += chances[i];
				}
			}
		}
		if (total <= 0)
		{
			return (int)MissionDifficulty.Easy;
		}

		int roll = UnityEngine.Random.Range(0, total);
		for (int i = 0; i < chances.Length && i < MissionsManager.MAX_DIFFICULTY; i++)
		{
			if (chances[i] <= 0)
			{
				continue;
			}
			if (roll < chances[i])
			{
				return i;
			}
			roll -= chances[i];
		}
		return (int)MissionDifficulty.Easy;
	}
}
