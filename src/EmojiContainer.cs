/*
 * XML shape of the emoji table: a dataset root listing emoji elements, each with code and name
 * child elements, where name maps to the nama field.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

[System.Serializable]
[XmlRoot("dataset")]
public class EmojiContainer 
{
    [XmlArray("emojis")]
    [XmlArrayItem("emoji")]
    public List<Emoji> emojis = new List<Emoji>();
}

[System.Serializable]
public class Emoji 
{
	[XmlElement("code")]
	public string code;
	[XmlElement("name")]
	public string nama;
}
