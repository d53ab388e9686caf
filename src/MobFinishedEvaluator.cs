/*
 * Applies while a finished, completed and validated mob waits to be shown to a signed-in player.
 * No incentive list registers it: FinishedMobsManager took its place and shows the MobFinished
 * popup itself, on the same condition, once the menu reaches MainMenu with no popup open.
 */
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
