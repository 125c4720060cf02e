using System.Xml.Serialization;

/// <summary>
/// One avatar of XML/avatar.
/// </summary>
[System.Serializable]
public class Avatar
{
    [XmlElement("code")]
    public string code;
}
