using UnityEngine;

public class FacebookLoginEvaluator : PriorityEvaluator
{
    public override int Evaluate(Incentive incentive)
    {
        return -1;
    }
}
