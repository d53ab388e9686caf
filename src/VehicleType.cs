/* The vehicles an avatar can ride; None is on foot. */
public enum VehicleType
{
	None,
	Snowmobile,
	Jetpack,
	Bird,
	Snowball,
	JetpackBomb
}
