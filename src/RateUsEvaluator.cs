/// <summary>
/// Asks for a rating at the incentive's priority when rating is allowed, network is up,
/// IsKongregate is false and sessions reach the threshold. It then needs either enough days since
/// first start without an earlier ask, or enough days since the last ask. The parameterless
/// constructor keeps 5, 1 and 1.
/// </summary>
public class RateUsEvaluator : PriorityEvaluator
{
    int SessionsCount = 5;
    int DaysCount = 1;
    int RetryInDays = 1;

    public RateUsEvaluator() { }
    public RateUsEvaluator(int sessionsCount, int daysCount, int retryInDays)
    {
        this.SessionsCount = sessionsCount;
        this.DaysCount = daysCount;
        this.RetryInDays = retryInDays;
    }

    public override int Evaluate(Incentive incentive)
    {
        if (ConfigParams.Instance.CanAskForRate() && UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable && !ConfigParams.IsKongregate())
        {
            if (ConfigParams.Instance.sessionsCount >= SessionsCount)
            {
                if ((ConfigParams.Instance.daysFromFirstStart >= DaysCount && !ConfigParams.Instance.rateAsked) || ConfigParams.Instance.daysFromLastRateQuestion >= RetryInDays)
                {
                    return incentive.Priority;
                }
            }

            return -1;
        }

        return -1;
    }
}
