/*
 * Never applies. No incentive list registers it: the daily offer is offered by DailyOfferButton
 * and DailyOfferPanelEnabler in the main menu instead of a popup at start.
 */
using UnityEngine;

public class DailyOfferEvaluator : PriorityEvaluator
{
    public override int Evaluate(Incentive incentive)
    {
        return -1;
    }
}
