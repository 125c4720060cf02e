using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Root of XML/avatar: dataset/avatars/avatar, each with a code element (the sprite name in
/// UI/avatar).
/// </summary>
[System.Serializable]
[XmlRoot("dataset")]
public class AvatarContainer
{
    [XmlArray("avatars")]
    [XmlArrayItem("avatar")]
    public List<Avatar> avatars = new List<Avatar>();
}
