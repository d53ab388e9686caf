/*
 * What a single player versus stage asks of the player before it can be raced: the player's level
 * or the upgrade level of a shop item.
 */
public enum VersusRequirementType
{
	PlayerLevel,
	SnowballLevel,
	JetpackLevel,
	SnowmobileLevel,
	MagnetLevel,
	LuckLevel,
	WarpDriveLevel
}
