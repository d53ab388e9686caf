/// <summary>
/// Applies at the incentive's priority up to level 5 when the cached avatar flags show a sprinting
/// timer of exactly zero.
/// </summary>
public class SprintIncentiveEvaluator : PriorityEvaluator
{
    private AvatarFlags flags;

    public override int Evaluate(Incentive incentive)
    {
        if (flags == null)
        {
            flags = CharHelper.GetAvatarFlags();
        }

        if (flags != null && (flags.sprintingTimer == 0.0f) &&
            LevelUpManager.Instance.CurrentLevel <= 5)
        {
            return incentive.Priority;
        }

        return -1;
    }
}
