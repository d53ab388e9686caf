/*
 * The kind of debris an item leaves when the rider breaks it.
 */
public enum ItemGoreType
{
	None,
	Woody,
	Spiky
}
