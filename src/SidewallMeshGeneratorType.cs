/*
 * How the sides of a chunk are built: low hills, cave walls, or none.
 */
public enum SidewallMeshGeneratorType
{
	Hill,
	Cave,
	None
}
