/*
 * Reads a list of data items from an XML text in Resources: Load<T>(path) gives the items of the
 * file at path (without extension) as a T[], or null when the file is missing or can't be read.
 * The root element is named by T's [XmlRoot] ("items" when it has none) and each item is an
 * <item> element whose attributes and children fill T's members as XmlSerializer maps them, e.g.
 * <items><item text="..." level="1" /></items> for HintInfo.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public static class ItemsLoader
{
	private const string DEFAULT_ROOT = "items";

	private const string ITEM_ELEMENT = "item";

	public static T[] Load<T>(string path)
	{
		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			Debug.LogError("ItemsLoader: no data at '" + path + "'");
			return null;
		}

		string rootName = DEFAULT_ROOT;
		XmlRootAttribute[] roots = (XmlRootAttribute[])typeof(T).GetCustomAttributes(typeof(XmlRootAttribute), true);
		if (roots.Length > 0 && !string.IsNullOrEmpty(roots[0].ElementName))
		{
			rootName = roots[0].ElementName;
		}

		// The item's own type attributes are replaced so that every list names its items <item>,
		// whatever the class.
		XmlAttributes itemAttributes = new XmlAttributes();
		itemAttributes.XmlType = new XmlTypeAttribute(ITEM_ELEMENT);
		XmlAttributeOverrides overrides = new XmlAttributeOverrides();
		overrides.Add(typeof(T), itemAttributes);

		try
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T[]), overrides, new Type[0], new XmlRootAttribute(rootName), string.Empty);
			using (StringReader reader = new StringReader(asset.text))
			{
				return (T[])serializer.Deserialize(reader);
			}
		}
		catch (InvalidOperationException e)
		{
			Debug.LogError("ItemsLoader: can't read '" + path + "': " + (e.InnerException != null ? e.InnerException.Message : e.Message));
			return null;
		}
	}
}
