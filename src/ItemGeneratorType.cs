/*
 * The kinds of item generator a chunk can carry; the value is the serialized type code.
 */
public enum ItemGeneratorType
{
	None,
	Simple,
	Random,
	Coins,
	CaveDecoration
}
