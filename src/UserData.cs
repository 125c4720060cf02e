using System.Collections.Generic;

/// <summary>
/// A player's account as the client knows it: the own player (GameControl.myUserData), lobby
/// mates and viewed profiles. The item lists follow the catalogues by index and start locked.
/// </summary>
public class UserData
{
    /// <summary>
    /// Experience per level: level = 1 + experience / expPerLevel.
    /// </summary>
    const int expPerLevel = 100;

    public string id;
    public string username;
    public int playCount;
    public int highscore;
    public int highestKill;
    public int lastScore;
    public int lastKill;
    public int currency;
    public int gem;
    public int crystal;
    public int equippedCharacter;
    public int equippedWeapon;
    public int equippedPet;
    public int equippedAvatar;
    public int equippedEmoji;
    public string GoogleId;
    public string GamecenterId;
    public string FacebookId;
    public int experience;
    public Rank rank = new Rank(0);

    public Dictionary<string, Friend> friend = new Dictionary<string, Friend>();
    public Dictionary<string, Friend> blockedPlayer = new Dictionary<string, Friend>();
    public List<Mission> missions = new List<Mission>();

    public List<CharacterProgress> robos = new List<CharacterProgress>();
    public List<Item> weapons = new List<Item>();
    public List<Item> pets = new List<Item>();
    public List<Item> emojis = new List<Item>();
    public List<Item> avatars = new List<Item>();
    public List<AchievementProgress> achievements = new List<AchievementProgress>();

    public UserData()
    {
        foreach (Robo r in RoboList.roboData.robos)
        {
            CharacterProgress c = new CharacterProgress();
            c.code = r.code;
            c.skins = new Dictionary<int, Skin>();
            for (int i = 0; i < r.roboSkins.Count; i++)
                c.skins[i] = new Skin();
            robos.Add(c);
        }
        foreach (Weapon w in WeaponList.weaponData.weapons)
            weapons.Add(NewItem(w.id, w.weaponSkins.Count));
        foreach (Pet p in PetList.petData.pets)
            pets.Add(NewItem(p.id, p.petSkins.Count));
        foreach (Emoji e in EmojiList.emojiData.emojis)
            emojis.Add(NewItem(e.code, 0));
        foreach (Avatar a in AvatarList.avatarData.avatars)
            avatars.Add(NewItem(a.code, 0));
        foreach (Achievement a in AchievementList.achievementData.achievements)
            achievements.Add(new AchievementProgress());
    }

    static Item NewItem(string code, int skinCount)
    {
        Item item = new Item();
        item.code = code;
        for (int i = 0; i < skinCount; i++)
            item.skins[i] = false;
        return item;
    }

    public int level
    {
        get { return 1 + experience / expPerLevel; }
    }

    /// <summary>
    /// Share of the way through the current level, 0 to 1.
    /// </summary>
    public float GetExpPercentage()
    {
        return (float)(experience % expPerLevel) / expPerLevel;
    }

    /// <summary>
    /// Adds amount to the achievement's progress (or sets it when replace is true) and marks it
    /// completed once the progress reaches the achievement's qty.
    /// </summary>
    public void UpdateAchievement(int id, int amount, bool replace)
    {
        AchievementProgress a = achievements[id];
        a.progress = replace ? amount : a.progress + amount;
        if (a.progress >= AchievementList.achievementData.achievements[id].qty)
            a.completed = true;
    }

    /// <summary>
    /// 0 Android (Google Play sign-in), other values iOS (Game Center). This build is Android's.
    /// </summary>
    public static int GetDeviceType()
    {
        return 0;
    }
}
