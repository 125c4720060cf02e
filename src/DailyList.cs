/*
 * Parses the daily-login reward table from an XML TextAsset into the static dailyData, which the
 * card and login controls index directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using System.IO;

public class DailyList : MonoBehaviour {

	public static bool init = false;
	public static DailyLoginContainer dailyData = null;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void InitList(TextAsset xml)
	{
		// The init flag makes only the first call parse; later calls keep the existing data.
		if (init) {
			return ;
		}
		init = true;

		byte[] xmlBuffer = xml.bytes;
		MemoryStream stream = new MemoryStream( xmlBuffer );

		XmlSerializer dataLoader = new XmlSerializer( typeof(DailyLoginContainer) );
		dailyData = dataLoader.Deserialize( stream ) as DailyLoginContainer;
		stream.Close();
	}

}
