/*
 * What the rider was doing in one ghost sample, one bit each. Stored as an Int32 in the recording,
 * so the bit values must not change.
 */
[System.Flags]
public enum GhostRecorderAnimationFlags
{
	Sprinting = 1 << 0,
	Jumping = 1 << 1,
	DoubleJumping = 1 << 2,
	Stomping = 1 << 3,
	Braking = 1 << 4,
	OnFloor = 1 << 5,
	HitWall = 1 << 6,
	UsingJetpack = 1 << 7,
	HitSomething = 1 << 8,
	HitTrip = 1 << 9,
	HitRecovering = 1 << 10,
	EndRaceHit = 1 << 11,
	Dead = 1 << 12,

	// Every flag that comes from the rider's action state; none of them set means plain sliding.
	// OnFloor and the animator's hit bools are left out, as they also happen while sliding.
	Anything = Sprinting | Jumping | DoubleJumping | Stomping | Braking | HitWall | UsingJetpack | EndRaceHit | Dead
}
