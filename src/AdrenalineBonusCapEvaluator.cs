/*
 * Gives an incentive its own priority only while the saved BonusCap lies inside the inclusive
 * minLevel to maxLevel range set at construction, otherwise -1.
 */
using UnityEngine;

public class AdrenalineBonusCapEvaluator : PriorityEvaluator
{
    private int minLevel, maxLevel;

    public AdrenalineBonusCapEvaluator(int minLevel, int maxLevel)
    {
        this.minLevel = minLevel;
        this.maxLevel = maxLevel;
    }

    public override int Evaluate(Incentive incentive)
    {
        if (PlayerAccount.GameData.BonusCap >= minLevel && PlayerAccount.GameData.BonusCap <= maxLevel)
        {
            return incentive.Priority;
        }

        return -1;
    }
}
