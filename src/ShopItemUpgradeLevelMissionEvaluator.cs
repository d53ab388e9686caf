/*
 * Applies when the shop item's upgrade level lies in the inclusive minLevel to maxLevel range and
 * some active, unfinished in-game mission passes the optional mission-type and vehicle filters;
 * the first such mission decides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopItemUpgradeLevelMissionEvaluator : PriorityEvaluator
{
    private MissionType[] missionTypes;
    private VehicleType vehicleType;
    
    private int shopItemId;
    private int minLevel;
    private int maxLevel;

    public ShopItemUpgradeLevelMissionEvaluator(int shopItemId, int minLevel, int maxLevel, MissionType[] missionTypes = null, VehicleType vehicleType = VehicleType.None)
    {
        this.shopItemId = shopItemId;
        this.minLevel = minLevel;
        this.maxLevel = maxLevel;
        this.missionTypes = missionTypes;
        this.vehicleType = vehicleType;
    }

    public override int Evaluate(Incentive incentive)
    {
        // New missions since session start block the incentive before the item is looked up.
        if (MissionsManager.IsAvailable() && MissionsManager.Instance.GetNewMissionsSinceSessionStarted())
        {
            return -1;
        }

        ItemInfo item = Shop.Instance.GetItem(shopItemId);

        // MissionsManager.IsAvailable is checked again here because the guard above only returns
        // when missions are both available and new.
        if (item != null && item.Upgrades >= minLevel && item.Upgrades <= maxLevel && MissionsManager.IsAvailable())
        {
            List<Mission> activeMissions = MissionsManager.Instance.GetActiveMissions();

            foreach (var mission in activeMissions)
            {
                if (!mission.completed && mission is MissionInGame)
                {	// Only MissionInGame has missionType and vehicleType
                    var m = mission as MissionInGame;

                    // IndexOf below zero means this mission's type isn't listed; a null or empty
                    // list skips the filter.
                    if (missionTypes != null && missionTypes.Length > 0 && Array.IndexOf(missionTypes, m.missionType) < 0)
                    {
                        continue;
                    }

                    // VehicleType.None skips the vehicle filter; otherwise usingVehicleId must
                    // equal the enum name, ignoring case.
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
