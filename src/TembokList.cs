/*
 * Loads the wall entries once from an XML TextAsset into a static container, then sorts them by
 * ascending grid index.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class TembokList : MonoBehaviour {
	public static TembokContainer tembokData = null;
	public static bool init = false;
	void Start () {
		
	}
	
	void Update () {
		
	}

	public static void InitList(TextAsset xml) {
		if(init) return;
		// Set before parsing, so later calls do nothing.
		init = true;

		byte[] bytesTembok = xml.bytes;
		MemoryStream stream = new MemoryStream(bytesTembok);
		XmlSerializer serializer = new XmlSerializer(typeof(TembokContainer));
		tembokData = serializer.Deserialize(stream) as TembokContainer;
		stream.Close();
		tembokData.tembok.Sort((x, y) => x.grid.CompareTo(y.grid));
	}
}
