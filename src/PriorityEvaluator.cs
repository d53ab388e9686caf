/*
 * Decides whether an incentive applies now. Evaluate answers the incentive's Priority when its
 * popup should be offered and -1 when it should not; IncentivesManager offers the applicable
 * incentive with the lowest priority value.
 */
public abstract class PriorityEvaluator
{
	/// <summary>
	/// The incentive's priority when it applies now, else -1.
	/// </summary>
	public abstract int Evaluate(Incentive incentive);
}
