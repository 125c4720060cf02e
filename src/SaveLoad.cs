/*
 * Call IsSaveDataExist before Load, because File.OpenRead throws when the file is missing, and
 * Load replaces SaveData._current outright. Save creates or truncates the file each time, so only
 * the latest state is kept.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps SaveData._current as XML (XmlSerializer) in Application.persistentDataPath/savedata.xml.
/// </summary>
public static class SaveLoad
{
    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "savedata.xml"); }
    }

    public static bool IsSaveDataExist()
    {
        return File.Exists(FilePath);
    }

    public static void Load()
    {
        using (FileStream stream = File.OpenRead(FilePath))
        {
            SaveData._current = new XmlSerializer(typeof(SaveData)).Deserialize(stream) as SaveData;
        }
    }

    public static void Save()
    {
        using (FileStream stream = File.Create(FilePath))
        {
            new XmlSerializer(typeof(SaveData)).Serialize(stream, SaveData._current);
        }
    }
}
