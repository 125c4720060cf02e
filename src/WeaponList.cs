/*
 * Loads weapon data from an XML asset into a static container and looks weapons up by index or by
 * id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Xml.Serialization;

[System.Serializable]

public class WeaponSkin{
	/// <summary>
	/// XML mapping for a weapon skin: id is an attribute and the other fields are child elements.
	/// </summary>
	[XmlAttribute("id")]
	public string id;

	[XmlElement("name")]
	public string name;

	[XmlElement("icon")]
	public string icon;

	[XmlElement("price")]
	public int price;
}

public class WeaponList {

	public static WeaponContainer weaponData;

	 /// <summary>
	 /// Replaces the static weapon data. GetCode and GetWeapon depend on this having run.
	 /// </summary>
	 public static void InitList (TextAsset xml)
	{
		byte[] byteArray= xml.bytes;

        var stream = new MemoryStream(byteArray);

        var serializer = new XmlSerializer(typeof(WeaponContainer));
        
        weaponData = serializer.Deserialize(stream) as WeaponContainer;
	}

	public static string GetCode(int idx)
	{
		return weaponData.weapons[idx].id;
	}

	/// <summary>
	/// Linear search by id. Returns null before InitList has run or when no weapon matches.
	/// </summary>
	public static Weapon GetWeapon(string code)
	{
		if (weaponData == null)
			return null;
		Debug.Log(weaponData.weapons.Count);
		foreach(var w in WeaponList.weaponData.weapons)
		{
			if(w.id == code)
			{
				return w;
			}
		}
		return null;
	}
}
