/// <summary>
/// Returns the incentive's priority, after resetting pending offer-wall earnings and granting the
/// reward; otherwise returns -1.
/// </summary>
public class TapjoyRewardEvaluator : PriorityEvaluator
{
	public TapjoyRewardEvaluator() : base()
	{
	}
		
	public override int Evaluate(Incentive incentive)
	{
		if (SolnoLioTapJoy.Instance.PendingEarnings > 0) {
			SolnoLioTapJoy.Instance.ResetPendingEarnings();
			
			OfferWallManager.EarnReward();
			return incentive.Priority;
		}
		
		return -1;
	}
}
