/*
 * The surface of a track chunk; it picks the material and the sounds of the ride.
 */
public enum TrackMaterialType
{
	Snow,
	Ice,
	Rock,
	Water,
	Lava
}
