/*
 * Loads pet definitions from an XML text asset into a static container and finds a pet by its
 * string id.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class PetList {

	public static PetContainer petData;

    public static void InitList(TextAsset xml){
        byte[] data = xml.bytes;
		MemoryStream stream = new MemoryStream(data);
		XmlSerializer serializer = new XmlSerializer(typeof(PetContainer));
		petData = serializer.Deserialize(stream) as PetContainer;
    }

	/// <summary>
	/// Returns null before InitList has run or when no id matches exactly.
	/// </summary>
	public static Pet GetPet(string code){
		if (petData == null) {
			return null;
		}
		foreach (Pet p in petData.pets) {
			if (p.id == code) {
				return p;
			}
		}
		return null;
	}
}
