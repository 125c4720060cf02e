/*
 * Parses a TextAsset's XML bytes into an AvatarContainer kept in static avatarData, which stays
 * null until InitList runs.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class AvatarList
{
	public static AvatarContainer avatarData;

	public static void InitList(TextAsset xml)
	{
		MemoryStream stream = new MemoryStream(xml.bytes);
		XmlSerializer serializer = new XmlSerializer(typeof(AvatarContainer));
		avatarData = serializer.Deserialize(stream) as AvatarContainer;
	}
}
