using UnityEngine;
using Fredante;

public class MobFinishedEvaluator : PriorityEvaluator
{
    public override int Evaluate(Incentive incentive)
    {
        bool authenticated = false;

        authenticated = Social.localUser.authenticated;

        if (authenticated)
        {
            FredMobRewardData prevMobReportToDisplay;

            int isPrevMobCompletedAndValidated =
                Fredante.FredMobCompletedMobs.GetNextFinishedAndCompletedAndValidatedMob(out prevMobReportToDisplay);

            if (isPrevMobCompletedAndValidated >= 0)
            {
                return incentive.Priority;
            }
        }

        return -1;
    }
}
