/* How a vehicle reads its use button: held (Press) or once per press (Single). */
public enum VehicleInputMode
{
	Press,
	Single
}
