/*
 * XML-mapped skin entry: id is an attribute, while name, icon, price and acc are child elements.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class RoboSkin {
	[XmlAttribute("id")]
	public string id;
	[XmlElement("name")]
	public string name;
	[XmlElement("icon")]
	public string icon;
	[XmlElement("price")]
	public float price;
	[XmlElement("acc")]
	public string acc;
	public RoboSkin () {
	}
}
