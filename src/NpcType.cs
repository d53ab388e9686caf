/* The kinds of NPC riders. */
public enum NpcType
{
	None,
	Eskimo,
	EskimoDouble,
	EskimoCarrier,
	Penguin
}
