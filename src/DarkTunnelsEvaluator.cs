/// <summary>
/// Applies at the incentive's priority only while the item with the given id is unbought and the
/// current level is at least 5.
/// </summary>
public class DarkTunnelsEvaluator : PriorityEvaluator
{
    private int itemId = -1;

    public DarkTunnelsEvaluator(int itemId)
    {
        this.itemId = itemId;
    }

    public override int Evaluate(Incentive incentive)
    {
        if (Shop.Instance.HasPurchasedItem(itemId))
        {
            return -1;
        }

        if (LevelUpManager.Instance.CurrentLevel < 5)
        {
            return -1;
        }

        return incentive.Priority;
    }
}
