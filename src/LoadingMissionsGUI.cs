/*
 * Fills the mission slots with the active missions one frame after the object is enabled.
 */
using UnityEngine;

public class LoadingMissionsGUI : MonoBehaviour 
{
    public MissionGUI[] Missions;
    
    private bool firstUpdate = false;
    
    void OnEnable()
    {
        // Only raises a flag here; the actual fill waits for the next Update.
        firstUpdate = true;
    }
    
    void Update()
    {
        if(firstUpdate == true)
        {
            firstUpdate = false;
            Reset();
        }
    }
    
    void Reset()
    {
        if(Missions != null)
        {
            // Loops over the manager's slot count and skips empty slots and slots beyond the
            // Missions array; those widgets keep what they showed before.
            for(int i = 0; i < MissionsManager.Instance.GetActiveMissionsSlotsCount(); i++)
            {
                Mission mission = MissionsManager.Instance.GetActiveMission(i);
                
                if(mission != null && i < Missions.Length)
                {
                    Missions[i].UpdateMission(mission);
                }
            }
        }
    }
}
