/* The accessories CharBuilder can put on an avatar. */
public enum AvatarAccessoryType
{
	None,
	Snowboard
}
