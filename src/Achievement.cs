using System.Xml.Serialization;

/// <summary>
/// One achievement of XML/achievement: reach qty to complete it; itemAmount is the gold prize.
/// </summary>
[System.Serializable]
public class Achievement
{
    [XmlElement("nama")]
    public string nama;
    [XmlElement("desc")]
    public string desc;
    [XmlElement("itemAmount")]
    public int itemAmount;
    [XmlElement("qty")]
    public int qty;
}
