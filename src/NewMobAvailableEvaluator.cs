/*
 * Applies for a signed-in player with network and at least one play when startup info names a
 * current mob whose ChallengeId differs from the last mob id known locally.
 */
using UnityEngine;
using Fredante;

public class NewMobAvailableEvaluator : PriorityEvaluator
{
    public override int Evaluate(Incentive incentive)
    {
        bool authenticated = false;

        authenticated = Social.localUser.authenticated;

        if (authenticated && (Application.internetReachability != NetworkReachability.NotReachable)
            && StartupInfoManager.StartupInfo != null && StartupInfoManager.StartupInfo.mobCurrent != null
            && ConfigParams.Instance.PlaysCount > 0
            && FredMobCompletedMobs.GetLastKnownMobId() != StartupInfoManager.StartupInfo.mobCurrent.ChallengeId)
        {
            return incentive.Priority;
        }

        return -1;
    }
}
