/*
 * XmlSerializer fills this from the XML; the list starts empty, so a dataset without an
 * achievements element still gives a non-null list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Root of XML/achievement: dataset/achievements/achievement.
/// </summary>
[System.Serializable]
[XmlRoot("dataset")]
public class AchievementContainer
{
    [XmlArray("achievements")]
    [XmlArrayItem("achievement")]
    public List<Achievement> achievements = new List<Achievement>();
}
