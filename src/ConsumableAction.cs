/// <summary>
/// Holds the net item count change for one item id until a server write succeeds.
/// </summary>
public class ConsumableAction
{
	public int Id;
	public int Count;
	public int LastCount;

	public ConsumableAction(int id, int count)
	{
		Id = id;
		Count = count;
	}
}
