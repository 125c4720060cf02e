using System.Collections.Generic;

/// <summary>
/// A player's progress on one catalogue item (weapon, pet, emoji, avatar; fighters use
/// CharacterProgress). code is the item's catalogue code; skins maps skin index to owned.
/// </summary>
public class Item
{
    public string code;
    public bool isUnlocked;
    public int shardCount;
    public int equippedSkin;

    public Dictionary<int, bool> skins = new Dictionary<int, bool>();
}
