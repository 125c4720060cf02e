/*
 * XML mapping for the weapon list: root dataset, entries under weapons/weapon, each keyed by an id
 * attribute with its stats as child elements. Both skills reuse RoboSkill, and skins are read from
 * skins/skin into WeaponSkin items.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
[XmlRootAttribute("dataset")]
public class WeaponContainer {
	[XmlArray("weapons"), XmlArrayItem("weapon")]
	public List<Weapon> weapons = new List<Weapon>();
	public WeaponContainer(){}
}

[System.Serializable]
public class Weapon {
	[XmlAttribute("id")]
	public string id;
	[XmlElement("nama")]
	public string nama;
	[XmlElement("bio")]
	public string bio;
	[XmlElement("attack")]
	public int attack;
	[XmlElement("distance")]
	public float distance;
	[XmlElement("radius")]
	public int radius;
	[XmlElement("duration")]
	public float duration;
	[XmlElement("passiveskill")]
	public RoboSkill passiveskill;
	[XmlElement("activeskill")]
	public RoboSkill activeskill;
	[XmlElement("price")]
	public int price;
	/// <summary>
	/// type and subtype are enums, so XmlSerializer matches the element text to enum member names.
	/// </summary>
	[XmlElement("type")]
	public WeaponType type;
	[XmlElement("subtype")]
	public SkillSubType subtype;
	[XmlElement("atkAmount")]
	public int atkAmount;
	[XmlElement("desc")]
	public string desc;
	[XmlElement("cost")]
	public int cost;
	[XmlElement("animator")]
	public string animator;
	[XmlArray("skins"), XmlArrayItem("skin")]
	public List<WeaponSkin> weaponSkins = new List<WeaponSkin>();
	public Weapon(){}
}
