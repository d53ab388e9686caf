/*
 * Applies at the incentive's priority when missions are available and any active, unfinished shop
 * mission carries a tag; the first match ends the search.
 */
using System.Collections.Generic;
using UnityEngine;

public class TagMissionEvaluator : PriorityEvaluator
{
	
	public override int Evaluate(Incentive incentive)
	{
        if (!MissionsManager.IsAvailable())
            return -1;
        List<Mission> activeMissions = MissionsManager.Instance.GetActiveMissions();

        foreach (var mission in activeMissions)
        {
            if (!mission.completed && mission is MissionShop && ((MissionShop)mission).HasTag())
            {
                return incentive.Priority;
            }
        }

		return -1;
	}
}
