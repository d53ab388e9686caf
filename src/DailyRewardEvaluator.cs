/*
 * Applies at the incentive's priority only for a signed-in player whose DailyRewardMgr paid a
 * reward in its last InitDailyReward run.
 */
using UnityEngine;

public class DailyRewardEvaluator : PriorityEvaluator
{
    private DailyRewardMgr dr;

    public DailyRewardEvaluator(DailyRewardMgr dr)
    {
        this.dr = dr;
    }

    public override int Evaluate(Incentive incentive)
    {
        if (!Social.localUser.authenticated)
        {
            return -1;
        }

        int num = dr.ConsecutiveDays;
        bool inst = num > 0;
        return inst ? incentive.Priority : -1;
    }
}
