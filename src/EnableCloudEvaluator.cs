/*
 * Offers cloud saving at the incentive's priority once the device has network and the session
 * count reaches the constructor's threshold, unless cloud use is already on and the player is
 * signed in.
 */
using UnityEngine;

public class EnableCloudEvaluator : PriorityEvaluator
{

    int SessionsCount = 5;

    public EnableCloudEvaluator(int sessionsCount)
    {
        SessionsCount = sessionsCount;
    }

    public override int Evaluate(Incentive incentive)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable && ConfigParams.Instance.sessionsCount >= SessionsCount)
        {   // has a internet ?
            if (!ConfigParams.Instance.useCloud || !Social.localUser.authenticated)
            {
                return incentive.Priority;
            }

        }

        return -1;
    }
}
