/*
 * Item ids the code names directly.
 */
public static class ItemIds
{
	public const string PICKUP_PLACEHOLDER = "pickup";
	public const string SKULLY = "skully";
	public const string VERSUS_END = "versusend";

	/// <summary>
	/// The point bonuses the pickup spawner picks from.
	/// </summary>
	public static readonly string[] ITEM_IDS_POINTS = new string[] { "points100", "points250", "points500" };
}
