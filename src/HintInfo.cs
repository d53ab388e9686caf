/*
 * Hint record read from XML, with each property mapped to an attribute of the element.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRoot ("items")]
public class HintInfo
{
	[XmlAttribute ("text")]
	public string Text { get; set; }
	[XmlAttribute ("level")]
	public int Level { get; set; }
	[XmlAttribute ("picture_group")]
	public string PictureGroup { get; set; }
	[XmlAttribute ("picture_name")]
	public string PictureName { get; set; }
}
