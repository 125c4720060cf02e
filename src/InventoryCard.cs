using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Item card: type 0 fighter, 1 weapon, 2 pet, 3 emote. On a skin card index is the skin index.
/// On the character panel a tap highlights the card, and the lock of an item not owned leads to
/// the shop; a skin card's taps are the Button listeners DetailPanel binds.
/// </summary>
public class InventoryCard : MonoBehaviour
{
    public int type;
    public int index;
    public bool isOwned;
    public GameObject selectedFrame;
    public GameObject equippedMark;
    public Image icon;
    public Text nameText;
    public Button lockedMark;

    public void Init(int type, int index)
    {
        this.type = type;
        this.index = index;
        isOwned = GameControl._current.GetItemOwnedStatus(type, index);
        nameText.text = GameControl._current.GetItemName(type, index);
        icon.sprite = Icon(type, index, 0);
        ToggleSelected(index == GameControl._current.GetItemEquipped(type));
        lockedMark.gameObject.SetActive(!isOwned);
        lockedMark.onClick.RemoveAllListeners();
        lockedMark.onClick.AddListener(CharacterSelectControl._current.GetButtonCallback(this));
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(() => CharacterSelectControl._current.HighlightCard(this));
        gameObject.SetActive(true);
    }

    public void InitSkinCard(int type, int itemIdx, int skinIdx)
    {
        this.type = type;
        index = skinIdx;
        Item item = GameControl._current.GetItemData(type, itemIdx);
        isOwned = type == 0 ? ((CharacterProgress)item).skins[skinIdx].unlocked : item.skins[skinIdx];
        nameText.text = type == 0 ? RoboList.roboData.robos[itemIdx].roboSkins[skinIdx].name
            : type == 1 ? WeaponList.weaponData.weapons[itemIdx].weaponSkins[skinIdx].name : PetList.petData.pets[itemIdx].petSkins[skinIdx].nama;
        icon.sprite = Icon(type, itemIdx, skinIdx);
        ToggleSelected(item.isUnlocked && skinIdx == item.equippedSkin);
        lockedMark.gameObject.SetActive(!isOwned);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows or hides the equipped mark; the highlight of the card being looked at is selectedFrame.
    /// </summary>
    public void ToggleSelected(bool isSelected)
    {
        equippedMark.SetActive(isSelected);
    }

    static Sprite Icon(int type, int itemIdx, int skinIdx)
    {
        switch (type)
        {
            case 0:
                return ResourceManager._current.charaIcons[RoboList.roboData.robos[itemIdx].roboSkins[skinIdx].icon];
            case 1:
                return ResourceManager._current.weaponIcons[WeaponList.weaponData.weapons[itemIdx].weaponSkins[skinIdx].icon];
            case 2:
                return ResourceManager._current.petIcons[PetList.petData.pets[itemIdx].petSkins[skinIdx].icon];
        }
        return ResourceManager._current.emojiImages[EmojiList.emojiData.emojis[itemIdx].code];
    }
}
