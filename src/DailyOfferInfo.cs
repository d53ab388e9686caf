/*
 * A daily offer: one shop item sold with a discount until a time. It is read from the offer's
 * JSON text, an object with "itemId" (the shop item's id), "discount" (percent off, 0 to 100)
 * and "endDate" (when the offer ends, Unix seconds UTC), and keeps that text
 * (dailyOfferString) so that the sales manager can store it as it came.
 */
using System;
using System.Collections;
using System.Globalization;

public class DailyOfferInfo
{
	private const string KEY_ITEM_ID = "itemId";
	private const string KEY_DISCOUNT = "discount";
	private const string KEY_END_DATE = "endDate";

	public int itemId = -1;
	public int discount;
	/// <summary>
	/// When the offer ends (UTC); DateTime.MinValue when the text gives none.
	/// </summary>
	public DateTime endDate = DateTime.MinValue;
	public string dailyOfferString;

	public DailyOfferInfo(string json)
	{
		dailyOfferString = json ?? string.Empty;

		Hashtable table = MiniJSON.jsonDecode(dailyOfferString) as Hashtable;
		if (table == null)
		{
			return;
		}

		itemId = ReadInt(table, KEY_ITEM_ID, -1);
		discount = Math.Max(0, Math.Min(100, ReadInt(table, KEY_DISCOUNT, 0)));
		int end = ReadInt(table, KEY_END_DATE, 0);
		if (end > 0)
		{
			endDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(end);
		}
	}

	/// <summary>
	/// True once the end has passed, or when the text gives no end or no item.
	/// </summary>
	public bool HasExpired()
	{
		return itemId < 0 || DateTime.UtcNow >= endDate;
	}

	private static int ReadInt(Hashtable table, string key, int defValue)
	{
		object value = table.ContainsKey(key) ? table[key] : null;
		if (value is double)
		{
			return (int)(double)value;
		}
		int parsed;
		if (value is string && int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
		{
			return parsed;
		}
		return defValue;
	}
}
