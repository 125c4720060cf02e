/*
 * Defines the XML shape of the pet data: a dataset root holds a pets list of pet elements. Each
 * pet has an id attribute, stats, a passive skill and a skins list of skin elements.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

[System.Serializable]
[XmlRoot("dataset")]
public class PetContainer{
	[XmlArray("pets")]
	[XmlArrayItem("pet")]
	public List<Pet> pets = new List<Pet>();
}

[System.Serializable]
public class Pet{
	[XmlAttribute("id")]
	public string id;
	[XmlElement("nama")]
	public string nama;
	[XmlElement("desc")]
	public string desc;
	[XmlElement("price")]
	public int price;
	[XmlElement("attack")]
	public int attack;
	[XmlElement("health")]
	public int health;
	[XmlElement("speed")]
	public int speed;
	[XmlElement("stamina")]
	public int stamina;
	[XmlElement("passiveskill")]
	public RoboSkill passiveskill;
	[XmlArray("skins")]
	[XmlArrayItem("skin")]
	public List<PetSkin> petSkins = new List<PetSkin>();
}

[System.Serializable]
public class PetSkin{
	[XmlAttribute("id")]
	public string id;
	/// <summary>
	/// Unlike in Pet, this nama field is read from a name element.
	/// </summary>
	[XmlElement("name")]
	public string nama;
	[XmlElement("icon")]
	public string icon;
	[XmlElement("price")]
	public int price;
}
