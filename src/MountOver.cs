/* Where a rail is mounted over: on its placed node or over the track. */
public enum MountOver
{
	Track,
	NodePlaced
}
