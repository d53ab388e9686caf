/*
 * The base of the GameData pipeline's steps (serialize, pack, encode, merge, ...). A command keeps
 * the GameData it works on; Execute runs the step's OnExecute at once, on the caller's thread, so a
 * step's success or error callback has run by the time Execute returns.
 */
public abstract class GD_Command<T>
{
	private T data;

	public GD_Command(T data)
	{
		this.data = data;
	}

	public void Execute()
	{
		OnExecute(data);
	}

	protected abstract void OnExecute(T data);
}
