/// <summary>
/// Holds an XP amount; GameData keeps one instance next to its cash actions.
/// </summary>
public class XPAction
{
	public int XP;
	public int LastXP;

	public XPAction(int xp)
	{
		XP = xp;
	}
}
