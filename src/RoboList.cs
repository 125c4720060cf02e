/*
 * Loads robot definitions once from an XML TextAsset into a static RoboContainer and looks them up
 * by code. GetRobo finds nothing until InitList has run. The XmlSerializer attributes on
 * RoboContainer, Robo and RoboSkill fix the element and attribute names the XML must use, under a
 * root named dataset.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class RoboList : MonoBehaviour {
	public static RoboContainer roboData = null;
	public static bool init = false;
	void Start () {
		
	}
	void Update () {
		
	}

	public static Robo GetRobo(string code) {
		// Before InitList has loaded data this returns null; otherwise a linear scan returns the
		// first robot whose code matches exactly, or null when none does.
		if(roboData == null) {
			return null;
		}
		foreach(Robo robo in roboData.robos) {
			if(robo.code == code) {
				return robo;
			}
		}
		return null;
	}

	public static void InitList(TextAsset xml) {
		// The flag is set before parsing, so every later call returns at once, even when given a
		// different asset.
		if(init) return;
		init = true;
		byte[] bytesRobot = xml.bytes;
		MemoryStream stream = new MemoryStream(bytesRobot);
		XmlSerializer serializer = new XmlSerializer(typeof(RoboContainer));
		roboData = serializer.Deserialize(stream) as RoboContainer;
		stream.Close();
	}


}

[System.Serializable]
[XmlRootAttribute("dataset")]
public class RoboContainer {
	[XmlArray("robos"), XmlArrayItem("robo")]
	public List<Robo> robos = new List<Robo>();
	public RoboContainer(){}
}

[System.Serializable]
public class Robo {
	[XmlAttribute("code")]
	public string code;
	[XmlAttribute("name")]
	public string name;
	[XmlElement("prefabName")]
	public string prefabName;
	[XmlElement("bio")]
	public string bio;
	[XmlElement("price")]
	public float price;
	[XmlElement("HP")]
	public float hp;
	[XmlElement("speed")]
	public float speed;
	[XmlElement("stamina")]
	public int stamina;

	[XmlElement("activeskill")]
	public RoboSkill activeskill;
	[XmlElement("passiveskill")]
	public RoboSkill passiveskill;

	[XmlArray("skins"), XmlArrayItem("skin")]
	public List<RoboSkin> roboSkins = new List<RoboSkin>();
	
	[XmlElement("collider")]
	public float collider;

	/// <summary>
	/// XmlElement on a list with no wrapper element means each repeated pucukx element adds one
	/// float.
	/// </summary>
	[XmlElement("pucukx")]
	public List<float> pucukx = new List<float>();
	[XmlElement("pucukz")]
	public List<float> pucukz = new List<float>();
	public Robo(){}

}

[System.Serializable]
public class RoboSkill {
	[XmlAttribute("name")]
	public string name;
	[XmlElement("icon")]
	public string icon;
	[XmlElement("desc")]
	public string desc;
	[XmlElement("type")]
	public SkillType type;
	[XmlElement("subtype")]
	public SkillSubType subtype;
	[XmlElement("atkAmount")]
	public int atkAmount;
	[XmlElement("damage")]
	public float damage;
	/// <summary>
	/// The XML element for this field is named cost.
	/// </summary>
	[XmlElement("cost")]
	public int staminacost;
	[XmlElement("radius")]
	public float radius;
	[XmlElement("distance")]
	public float distance;
	[XmlElement("duration")]
	public float duration;
	[XmlElement("nbuff")]
	public Buff nbuff;
	[XmlElement("buff")]
	public Buff buff;
	[XmlElement("custTrail")]
	public int custTrail;
	[XmlElement("fxName")]
	public string fxName;

	/// <summary>
	/// This nested Buff is separate from the top-level Buff class, and its type is read as a string
	/// attribute.
	/// </summary>
	public class Buff{
		[XmlAttribute("type")]
		public string type;
		[XmlElement("chance")]
		public int chance;
		[XmlElement("value")]
		public int value;
		[XmlElement("duration")]
		public int duration;
	}
}
