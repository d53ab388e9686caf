/*
 * Names the skin of a mission icon in the "Mission_Icons" group: "Icon_" and the icon's name
 * (Icon_Jetpack for MissionIconType.Jetpack), or an empty id for None.
 */
public static class MissionIconFactory
{
	private const string SKIN_PREFIX = "Icon_";

	public static string GetSkinId(MissionIconType iconType)
	{
		if (iconType == MissionIconType.None)
		{
			return string.Empty;
		}
		return SKIN_PREFIX + iconType.ToString();
	}
}
