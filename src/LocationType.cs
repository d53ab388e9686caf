/*
 * The places a run can take place in.
 */
public enum LocationType
{
	FrozenLane,
	IcyCaves,
	DangerCliffs
}
