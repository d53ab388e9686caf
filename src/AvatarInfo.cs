/*
 * Shop item data for an avatar, with prefab, head and skin read from XML attributes.
 */
using System.Xml.Serialization;

public class AvatarInfo : ItemInfo
{
    [XmlAttribute("prefab")]
    public string Prefab { get; set; }

    [XmlAttribute("head")]
    public string Head { get; set; }

    [XmlAttribute("skin")]
    public string Skin { get; set; }
}
