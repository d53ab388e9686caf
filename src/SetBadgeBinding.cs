/// <summary>
/// Holds a static call for setting the application icon badge number.
/// </summary>
public class SetBadgeBinding
{
	public SetBadgeBinding()
	{
	}
	
	public static void SetApplicationIconBadgeNumber( int num ) {}
}
