/*
 * Gear shop item data with prefab and skin XML attributes.
 */
using System.Xml.Serialization;

public class GearInfo : ItemInfo
{
    [XmlAttribute("prefab")]
    public string Prefab { get; set; }

    [XmlAttribute("skin")]
    public string Skin { get; set; }
}
