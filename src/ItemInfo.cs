/*
 * One entry of the shop's catalogue, read by ShopBase.AddItems from an XML file of
 * Resources/Shop/Def: an <item> element whose attributes give what never changes (id, type, tag,
 * texts, icons, price and currency, what can be done with it, the upgrade levels' values and
 * prices). What the player has of it (bought, upgrades, count) is read from the player's game
 * data each time it is asked for, so it follows a login, a sync or a reset; Enabled, Equipped and
 * Selected are set by the shop. Items compare by id, the order of the shop's page sliders.
 */
using System;
using System.Xml.Serialization;

public class ItemInfo : IComparable
{
	[XmlAttribute("id")]
	public int Id { get; set; }

	/// <summary>
	/// The kind of item, the key of GetItemsByType: "Character", "Gear", "Upgrade", "Boost",
	/// "World", "Bucks", "Skullies", ...
	/// </summary>
	[XmlAttribute("type")]
	public string Type { get; set; }

	/// <summary>
	/// The sub-kind: a gear's slot ("Hat", "Snowboard", ...), "World", or a special market entry
	/// ("Twitter", "Facebook", "OpenURL", "OfferWall").
	/// </summary>
	[XmlAttribute("tag")]
	public string Tag { get; set; }

	[XmlAttribute("name")]
	public string Name { get; set; }

	[XmlAttribute("desc")]
	public string Description { get; set; }

	[XmlAttribute("picGroup")]
	public string PictureGroup { get; set; }

	[XmlAttribute("pic")]
	public string PictureName { get; set; }

	[XmlAttribute("hdPicGroup")]
	public string HdPictureGroup { get; set; }

	[XmlAttribute("hdPic")]
	public string HdPictureName { get; set; }

	/// <summary>
	/// The price of the item, or of its first upgrade level; in bucks when HardCash, else in
	/// skullies.
	/// </summary>
	[XmlAttribute("price")]
	public int Price { get; set; }

	/// <summary>
	/// The prices of the second to fourth upgrade levels.
	/// </summary>
	[XmlAttribute("price2")]
	public int Price2 { get; set; }

	[XmlAttribute("price3")]
	public int Price3 { get; set; }

	[XmlAttribute("price4")]
	public int Price4 { get; set; }

	[XmlAttribute("hardCash")]
	public bool HardCash { get; set; }

	[XmlAttribute("equippable")]
	public bool Equippable { get; set; }

	[XmlAttribute("unequippable")]
	public bool Unequippable { get; set; }

	[XmlAttribute("selectable")]
	public bool Selectable { get; set; }

	[XmlAttribute("unselectable")]
	public bool Unselectable { get; set; }

	[XmlAttribute("consumable")]
	public bool Consumable { get; set; }

	/// <summary>
	/// How many upgrade levels can be bought; 0 for an item that is bought once.
	/// </summary>
	[XmlAttribute("upgradeable")]
	public int Upgradeable { get; set; }

	/// <summary>
	/// The item's value with no upgrade bought, then with one to four (magnet radius, warp
	/// distance, fuel, luck, skully multiplier, ...).
	/// </summary>
	[XmlAttribute("val")]
	public float UpgradeVal { get; set; }

	[XmlAttribute("val2")]
	public float UpgradeVal2 { get; set; }

	[XmlAttribute("val3")]
	public float UpgradeVal3 { get; set; }

	[XmlAttribute("val4")]
	public float UpgradeVal4 { get; set; }

	[XmlAttribute("val5")]
	public float UpgradeVal5 { get; set; }

	[XmlAttribute("showCounter")]
	public bool ShowCounter { get; set; }

	[XmlAttribute("comingSoon")]
	public bool ComingSoon { get; set; }

	/// <summary>
	/// Shown in the shop only once bought.
	/// </summary>
	[XmlAttribute("hidden")]
	public bool HiddenItem { get; set; }

	/// <summary>
	/// A pack bought once: hidden from the shop once bought.
	/// </summary>
	[XmlAttribute("valuePack")]
	public bool IsValuePack { get; set; }

	/// <summary>
	/// Offered only on the devices that the quality manager tells apart (SHIELD).
	/// </summary>
	[XmlAttribute("tegra")]
	public bool IsTegraItem { get; set; }

	/// <summary>
	/// The icon's roll in degrees, its scale in percent and its offset, in the shop (0 for none).
	/// </summary>
	[XmlAttribute("rotation")]
	public float Rotation { get; set; }

	[XmlAttribute("scale")]
	public float Scale { get; set; }

	[XmlAttribute("offsetX")]
	public float OffsetX { get; set; }

	[XmlAttribute("offsetY")]
	public float OffsetY { get; set; }

	[XmlAttribute("invertH")]
	public bool InvertH { get; set; }

	/// <summary>
	/// The icon's roll in degrees and its scale in percent, in the purchased-item popup (0 for
	/// none).
	/// </summary>
	[XmlAttribute("popupRotation")]
	public float PopupRotation { get; set; }

	[XmlAttribute("popupScale")]
	public float PopupScale { get; set; }

	/// <summary>
	/// Whether the shop offers the item now; set by the shop (ShopBase.RefreshItems) and the
	/// page sliders.
	/// </summary>
	[XmlIgnore]
	public bool Enabled { get; set; }

	[XmlIgnore]
	public bool Equipped { get; set; }

	[XmlIgnore]
	public bool Selected { get; set; }

	/// <summary>
	/// The upgrade levels bought.
	/// </summary>
	[XmlIgnore]
	public int Upgrades
	{
		get { return PlayerAccount.GameData.GetItemUpgrades(Id); }
	}

	/// <summary>
	/// How many of a consumable the player holds.
	/// </summary>
	[XmlIgnore]
	public int Count
	{
		get { return PlayerAccount.GameData.GetItemCount(Id); }
	}

	/// <summary>
	/// Owned and nothing more to buy: every upgrade level bought for an upgradeable item, never
	/// for a consumable (it can always be bought again), else bought once.
	/// </summary>
	[XmlIgnore]
	public virtual bool Purchased
	{
		get
		{
			if (Consumable)
			{
				return false;
			}
			if (Upgradeable > 0)
			{
				return Upgrades >= Upgradeable;
			}
			return PlayerAccount.GameData.IsItemPurchased(Id);
		}
	}

	/// <summary>
	/// The value at the upgrade level bought.
	/// </summary>
	public float GetUpgradeValue()
	{
		switch (Upgrades)
		{
		case 0:
			return UpgradeVal;
		case 1:
			return UpgradeVal2;
		case 2:
			return UpgradeVal3;
		case 3:
			return UpgradeVal4;
		default:
			return UpgradeVal5;
		}
	}

	/// <summary>
	/// Orders by id; 0 for the same item id. Anything that is not an item comes first.
	/// </summary>
	public int CompareTo(object obj)
	{
		ItemInfo other = obj as ItemInfo;
		if (other == null)
		{
			return 1;
		}
		return Id.CompareTo(other.Id);
	}
}
