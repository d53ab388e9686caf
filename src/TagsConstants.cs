/// <summary>
/// Tag names as string constants, so every tag comparison uses the same spelling.
/// </summary>
public class TagsConstants
{
  public const string Spear = "Spear";
  public const string Stake = "Stake";
  public const string Blood = "Blood";
  public const string Gore = "Gore";
	
  public const string FlatDamage = "FlatDamage";
	
  public const string Player = "Player";
  public const string Lightning = "Lightning";
	
  public const string NPC = "NPC";
}
