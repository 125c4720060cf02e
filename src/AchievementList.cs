/*
 * Parses a TextAsset's XML bytes into an AchievementContainer kept in static achievementData,
 * which stays null until InitList runs and is replaced on every call.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class AchievementList
{
	public static AchievementContainer achievementData;

	public static void InitList(TextAsset xml)
	{
		MemoryStream stream = new MemoryStream(xml.bytes);
		XmlSerializer serializer = new XmlSerializer(typeof(AchievementContainer));
		achievementData = serializer.Deserialize(stream) as AchievementContainer;
	}
}
