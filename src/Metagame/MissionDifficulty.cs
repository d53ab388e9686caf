/*
 * The difficulties of a mission, in the order of a mission's amounts per difficulty (index 0 is
 * Easy); MissionsManager.MAX_DIFFICULTY counts them.
 */
namespace Metagame
{
	public enum MissionDifficulty
	{
		Easy,
		Normal,
		Hard,
		Nightmare
	}
}
