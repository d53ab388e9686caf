/*
 * A shop entry that gives currency or stands for something outside the game: a pack of bucks
 * sold for real money through the store (Market, with its store product id and prices), a pack
 * of skullies or bucks bought with the game's own cash (PackCount of them), or a free entry
 * tagged "Twitter", "Facebook", "OpenURL" (Url) or "OfferWall" that can be taken again every
 * Days days, or once (OneTime).
 */
using System.Xml.Serialization;

public class MarketItemInfo : ItemInfo
{
	/// <summary>
	/// Sold for real money through the store.
	/// </summary>
	[XmlAttribute("market")]
	public bool Market { get; set; }

	/// <summary>
	/// The store's product id of a Market item.
	/// </summary>
	[XmlAttribute("productId")]
	public string ProductId { get; set; }

	[XmlAttribute("priceDollars")]
	public float PriceDollars { get; set; }

	/// <summary>
	/// The price as the store shows it in the player's currency; the dollar price until the
	/// store tells it.
	/// </summary>
	[XmlAttribute("localPrice")]
	public string LocalCurrencyPrice { get; set; }

	/// <summary>
	/// How many skullies (Type "Skullies") or bucks (any other type) the entry gives.
	/// </summary>
	[XmlAttribute("packCount")]
	public int PackCount { get; set; }

	[XmlAttribute("oneTime")]
	public bool OneTime { get; set; }

	[XmlAttribute("days")]
	public int Days { get; set; }

	[XmlAttribute("url")]
	public string Url { get; set; }

	/// <summary>
	/// A pack can be bought again and again; only a OneTime entry or a value pack is done once bought.
	/// </summary>
	[XmlIgnore]
	public override bool Purchased
	{
		get { return (OneTime || IsValuePack) && base.Purchased; }
	}
}
