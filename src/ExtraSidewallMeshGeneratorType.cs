/*
 * The extra wall built around a chunk besides its sidewalls: none, or the roof of a big cave.
 */
public enum ExtraSidewallMeshGeneratorType
{
	None,
	BigCave
}
