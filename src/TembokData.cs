/*
 * XML mapping for wall entries under temboks/tembok, each giving a grid index, a bates element and
 * a forceCollision value.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
[XmlRootAttribute("dataset")]
public class TembokContainer {
	[XmlArray("temboks"), XmlArrayItem("tembok")]
	public List<Tembok> tembok = new List<Tembok>();
	public TembokContainer(){}
}

[System.Serializable]
public class Tembok {
	[XmlElement("forceCollision")]
	public int collision;
	[XmlElement("grid")]
	public int grid;
	[XmlElement("bates")]
	public TembokBates bates;

	public Tembok(){}

	/// <summary>
	/// Derived rather than read from XML: true only when the stored value is 1.
	/// </summary>
	[XmlIgnore]
	public bool forceCollision{
		get{
			return collision == 1;
		}
	}
}
