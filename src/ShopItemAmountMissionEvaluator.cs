/*
 * Applies when the shop item's Count lies in the inclusive range and some active, unfinished
 * in-game mission passes the optional mission-type and vehicle filters. It never applies in a
 * session where new missions have appeared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ShopItemAmountMissionEvaluator : PriorityEvaluator
{
	private MissionType[] missionTypes;
	private VehicleType vehicleType;
	
	private int shopItemId;
    private int minAmount;
    private int maxAmount;
	
	public ShopItemAmountMissionEvaluator (int shopItemId, int minAmount, int maxAmount, MissionType[] missionTypes = null, VehicleType vehicleType = VehicleType.None)
	{
		this.shopItemId = shopItemId;
		this.minAmount = minAmount;
		this.maxAmount = maxAmount;
		this.missionTypes = missionTypes;
		this.vehicleType = vehicleType;
	}
	
	public override int Evaluate(Incentive incentive)
	{
        // This check comes before the item lookup, so new missions block the incentive whatever
        // the item holds.
        if (MissionsManager.IsAvailable() && MissionsManager.Instance.GetNewMissionsSinceSessionStarted())
        {
            return -1;
        }

		ItemInfo item = Shop.Instance.GetItem (shopItemId);
		
		if (item != null && item.Count >= minAmount && item.Count <= maxAmount && MissionsManager.IsAvailable())
		{
			List<Mission> activeMissions = MissionsManager.Instance.GetActiveMissions();

			foreach (var mission in activeMissions)
			{
				if (!mission.completed && mission is MissionInGame)
				{	// Only MissionInGame has missionType and vehicleType
					var m = mission as MissionInGame;
					
					// A null or empty missionTypes array accepts every mission type.
					if (missionTypes != null && missionTypes.Length > 0 && Array.IndexOf(missionTypes, m.missionType) < 0)
					{
						continue;
					}
					
					// VehicleType.None accepts any vehicle; otherwise the enum name must equal
					// usingVehicleId, ignoring case.
					if (vehicleType != VehicleType.None && !string.Equals(m.usingVehicleId, vehicleType.ToString(), StringComparison.OrdinalIgnoreCase))
					{
						continue;
					}
					
					return incentive.Priority;
				}
			}
		}
		
		return -1;
	}
}
