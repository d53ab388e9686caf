using UnityEngine;

public class DailyOfferEvaluator : PriorityEvaluator
{
    public override int Evaluate(Incentive incentive)
    {
        return -1;
    }
}
