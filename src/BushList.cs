/*
 * Reads an XML list of bush entries once into a shared static container, then for a given id
 * returns the children of a parent transform whose sibling index matches each matching entry's
 * position in that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml.Serialization;

public class BushList : MonoBehaviour
{
	public static BushContainer bushData = null;
	public static bool init=false;

		public static void InitList(TextAsset xml){
			// Later calls return at once, so only the first asset given is ever read.
			if (init)
				return;
			init=true;
		byte[] bytes=xml.bytes;
		MemoryStream stream=new MemoryStream(bytes);
		XmlSerializer serializer =new XmlSerializer(typeof(BushContainer));
		bushData=serializer.Deserialize(stream) as BushContainer;
		stream.Close ();
		

	
	}

	public static GameObject[] GetBushes(int id, Transform parent){
	
		List<GameObject> bushObj=new List<GameObject>();
		// An id of -1 yields an empty array.
		if (id != -1) {		

			for (int i = 0; i < bushData.bushes.Count; i++) {
				if (bushData.bushes [i].id == id) {
					// Child i is paired with entry i, so the parent's children must follow the XML
					// order.
					bushObj.Add (parent.GetChild (i).gameObject);
				}
			}
		} 
		return bushObj.ToArray ();
	}

}

[System.Serializable]
[XmlRoot("dataset")]
public class BushContainer{

	[XmlArray("temboks")]
	[XmlArrayItem("tembok")]
	public List<Bush> bushes = new List<Bush>();
}
[System.Serializable]
public class Bush{

	[XmlElement("id")]
	public int id;
	[XmlElement("grid")]
	public int grid;

}
