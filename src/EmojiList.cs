/*
 * Parses the emoji table from an XML TextAsset into the static emojiData. Unlike DailyList it
 * checks no init flag, so each call parses again and replaces the data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using System.IO;

public class EmojiList {

	public static bool init = false;
	public static EmojiContainer emojiData = null;

	public static void InitList(TextAsset xml)
	{
		byte[] xmlBuffer = xml.bytes;
		MemoryStream stream = new MemoryStream( xmlBuffer );

		XmlSerializer dataLoader = new XmlSerializer( typeof(EmojiContainer) );
		emojiData = dataLoader.Deserialize( stream ) as EmojiContainer;
	}
}
