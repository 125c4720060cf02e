/*
 * Loads the gold shop catalogue from an XML text asset. InitList deserializes a dataset root,
 * whose golds element holds gold items (each with an id attribute and nama, code and gold
 * elements), into the static goldShopData container that other code reads.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;
using System.IO;

[System.Serializable]
[XmlRoot ("dataset")]
public class GoldShopContainer
{
	[XmlArray ("golds"), XmlArrayItem("gold")]
	public List<GoldShop> golds = new List<GoldShop>();
}

[System.Serializable]
public class GoldShop
{
	[XmlAttribute("id")]
	public string   id;
	[XmlElement("nama")]
	public string   nama;
	[XmlElement("code")]
	public string   code;
	[XmlElement("gold")]
	public int   	gold;

}

public class GoldShopList {

	public static GoldShopContainer goldShopData;

	public static void InitList (TextAsset  xml)
	{
		// Convert byte[] to Xml Text
		byte[] data = xml.bytes;
		MemoryStream xmlText = new MemoryStream (data);

		// Deserialize XML Text
		var xmlSerialization = new XmlSerializer (typeof(GoldShopContainer));
		goldShopData = xmlSerialization.Deserialize(xmlText) as GoldShopContainer;
	}
}
