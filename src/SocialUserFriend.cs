/*
 * One friend of the signed-in player on a social network: the id, the shown name and the address
 * of the picture.
 */
public class SocialUserFriend
{
	public string Id;
	public string Name;
	public string Picture;
}
