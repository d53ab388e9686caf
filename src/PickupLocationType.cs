/*
 * Where a pickup was collected: on the floor, in the air or inside a treasure cave.
 */
public enum PickupLocationType
{
	Floor,
	Air,
	TreasureCave
}
