/* The phases of ActPlayerRespawning. */
public enum ActRespawningState
{
	LINEAL,
	PARABOLIC,
	SPLINE,
	FALL,
	EXIT_PORTAL,
	EXIT_PORTAL_END,
	END
}
