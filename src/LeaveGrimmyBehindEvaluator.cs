/// <summary>
/// Applies at the incentive's priority up to level 5 when the reaper killed the player after at
/// most 5 seconds of sprinting; avatar flags are looked up until found, then cached.
/// </summary>
public class LeaveGrimmyBehindEvaluator : PriorityEvaluator
{
    private AvatarFlags flags;

    public override int Evaluate(Incentive incentive)
    {
        if (flags == null)
        {
            flags = CharHelper.GetAvatarFlags();
        }

        if (flags != null && (flags.sprintingTimer <= 5.0f && flags.deathType == AvatarDeathType.KilledByReaper) &&
            LevelUpManager.Instance.CurrentLevel <= 5)
        {
            return incentive.Priority;
        }

        return -1;
    }
}
