using System.Collections.Generic;

/// <summary>
/// What the game keeps on the device between runs; SaveLoad writes it to a file.
/// friendRequests holds the ids of the friend requests last seen, for the notification dot.
/// </summary>
public class SaveData
{
    public static SaveData _current = new SaveData();

    public string userId = string.Empty;
    public string socialId = string.Empty;
    public string savedName = string.Empty;
    public bool bgm = true;
    public bool sfx = true;
    public List<string> friendRequests = new List<string>();

    /// <summary>
    /// Starts a fresh save in place of this one (another account is being loaded).
    /// </summary>
    public void ReplaceSaveData()
    {
        _current = new SaveData();
    }

    /// <summary>
    /// True when the list holds no request the saved copy lacks (none is new since last seen).
    /// </summary>
    public bool CompareFriendRequest(List<Friend> requests)
    {
        foreach (Friend f in requests)
        {
            if (!friendRequests.Contains(f.id))
                return false;
        }
        return true;
    }

    public void CopyFriendRequest(List<Friend> requests)
    {
        friendRequests.Clear();
        foreach (Friend f in requests)
        {
            friendRequests.Add(f.id);
        }
        SaveLoad.Save();
    }
}
