/*
 * How hard a ghost is pulled back toward the player, ahead or behind; GhostManager maps each one to
 * its GhostAvatarRubberBandingParameters. NONE keeps the recorded speed.
 */
public enum RubberBandingSpeed
{
	NONE,
	VERY_SLOW,
	SLOW,
	NORMAL,
	FAST,
	VERY_FAST
}
