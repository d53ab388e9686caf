/*
 * Never applies. No incentive list registers it: SocialChecker took its place and sends the menu
 * to the social login screen once per session.
 */
using UnityEngine;

public class FacebookLoginEvaluator : PriorityEvaluator
{
    public override int Evaluate(Incentive incentive)
    {
        return -1;
    }
}
