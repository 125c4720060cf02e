/*
 * XML shape of the daily-login reward table: a dataset root whose dailies element holds daily
 * entries, each carrying day, itemId and itemAmount as attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

[System.Serializable]
[XmlRoot("dataset")]
public class DailyLoginContainer
{
    [XmlArray("dailies")]
    [XmlArrayItem("daily")]
    public List<Daily> dailies = new List<Daily>();
}

[System.Serializable]
public class Daily
{
	[XmlAttribute("day")]
	public int day;
	[XmlAttribute("itemId")]
	public string itemId;
	[XmlAttribute("itemAmount")]
	public int itemAmount;
}
