/*
 * Loads mission definitions from an XML text asset into one static container and looks missions up
 * by numeric id. InitList must run before getMission, because the lookup reads the static
 * missionData directly.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Collections.Generic;

public class MissionList {

	[System.Serializable]
	public class Mission{
		[XmlAttribute("id")]
		public int id;
		[XmlElement("title")]
		public string title;
		[XmlElement("desc")]
		public string desc;
		[XmlElement("progress")]
		public int progress;
	}

	[System.Serializable]
	[XmlRoot("dataset")]
	public class MissionContainer{

		[XmlArray("missions")]
		[XmlArrayItem("mission")]
		public List<Mission> missions = new List<Mission>();
	}

	public static MissionContainer missionData;

	public MissionList(){
		
	}

	public static void InitList(TextAsset xml){
		byte[] data = xml.bytes;
		MemoryStream stream = new MemoryStream(data);
		XmlSerializer serializer = new XmlSerializer(typeof(MissionContainer));
		// The as cast leaves missionData null if the root does not deserialize to a
		// MissionContainer.
		missionData = serializer.Deserialize(stream) as MissionContainer;
	}

	/// <summary>
	/// Linear scan that returns the first mission with a matching id, so with duplicate ids the
	/// earliest one in the XML wins. It returns null when nothing matches.
	/// </summary>
	public static Mission getMission(int id){
		for (int i = 0; i < missionData.missions.Count; i++) {
			if (missionData.missions [i].id == id) {
				return missionData.missions [i];
			}
		}
		return null;
	}
}
