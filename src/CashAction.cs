/// <summary>
/// Holds a net cash change that GameData clears after each successful server write.
/// </summary>
public class CashAction
{
	public int Cash;

	public CashAction(int cash)
	{
		Cash = cash;
	}
}
