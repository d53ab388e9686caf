/*
 * Holds the inspector-assigned single-player and multiplayer versus definitions. Initialize sorts
 * the single-player list by stage number. The lookups scan the multiplayer list and return the
 * first match. Validate logs configuration errors without throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VersusListManager : MonoBehaviorSingleton<VersusListManager> 
{
	public VersusSinglePlayerData[] singlePlayerVersus;
	public VersusMultiplayerData[] multiPlayerVersus;

	protected override void Initialize()
	{
        System.Array.Sort(singlePlayerVersus, CompareStageNumber);
	}

    private static int CompareStageNumber(VersusSinglePlayerData v1, VersusSinglePlayerData v2)
    {
        // Subtraction gives ascending order: stages 3 and 1 compare as 2, so stage 1 sorts first.
        return v1.stageNumber - v2.stageNumber;
    }

	public VersusMultiplayerData GetMultiplayerById(string versusId)
	{
		for(int i = 0; i < multiPlayerVersus.Length; i++)
		{
			if(multiPlayerVersus[i].id == versusId)
			{
				return multiPlayerVersus[i];
			}
		}
		
		// Null when no entry has the id; with duplicate ids, the first entry is returned.
		return null;
	}

	public VersusMultiplayerData GetMultiplayerByVehicleAndDifficulty(VehicleType vehicle, DifficultyType difficulty)
	{
		for(int i = 0; i < multiPlayerVersus.Length; i++)
		{
			if(multiPlayerVersus[i].difficulty == difficulty
			   && multiPlayerVersus[i].track.vehicle == vehicle)
			{
				return multiPlayerVersus[i];
			}
		}
		
		// Null when no entry matches both difficulty and track vehicle.
		return null;
	}

	private void Validate()
	{
		// One id list serves both loops, so an id used in both the single-player and multiplayer
		// lists is reported as a duplicate.
		List<string> ids = new List<string>();
        List<int> stageNumbers = new List<int>();
		for(int i = 0; i < singlePlayerVersus.Length; i++)
		{
			if(ids.Contains(singlePlayerVersus[i].id))
			{
				Debug.LogError("Duplicated single player versus id: '"+singlePlayerVersus[i].id+"' in prefab "+singlePlayerVersus[i].gameObject);
			}
			else
			{
				ids.Add(singlePlayerVersus[i].id);
			}

            if (stageNumbers.Contains(singlePlayerVersus[i].stageNumber))
            {
                Debug.LogError("Duplicated single player versus stage number: '" + singlePlayerVersus[i].stageNumber + "' in prefab " + singlePlayerVersus[i].gameObject);
            }
            else
            {
                stageNumbers.Add(singlePlayerVersus[i].stageNumber);
            }
		}

        stageNumbers.Sort();
        if (stageNumbers.Count > 0)
        {
            if (stageNumbers[0] != 1)
            {
                Debug.LogError("The FIRST single player versus stage number isn't 1");
            }

            // Stage numbers are unique here, so a first value of 1 and a last value equal to the
            // count mean exactly 1 to N; for {1, 2, 4} the last is 4 but the count is 3, so a gap
            // is reported.
            if (stageNumbers[stageNumbers.Count - 1] != stageNumbers.Count)
            {
                Debug.LogError("There are GAPS in the single player versus stage number sequence");
            }
        }

		for(int i = 0; i < multiPlayerVersus.Length; i++)
		{
			if(ids.Contains(multiPlayerVersus[i].id))
			{
				Debug.LogError("Duplicated multi player versus id: '"+multiPlayerVersus[i].id+"' in prefab "+multiPlayerVersus[i].gameObject);
			}
			else
			{
				ids.Add(multiPlayerVersus[i].id);
			}
		}
	}
}
