using UnityEngine;

/// <summary>
/// Item card: type 0 fighter, 1 weapon, 2 pet, 3 emote. On a skin card index is the skin index.
/// </summary>
public class InventoryCard : MonoBehaviour
{
    public int type;
    public int index;
    public bool isOwned;
    public GameObject selectedFrame;
    public GameObject equippedMark;

    public void Init(int type, int index)
    {
        this.type = type;
        this.index = index;
        isOwned = GameControl._current.GetItemOwnedStatus(type, index);
        gameObject.SetActive(true);
    }

    public void InitSkinCard(int type, int itemIdx, int skinIdx)
    {
        this.type = type;
        index = skinIdx;
        gameObject.SetActive(true);
    }

    public void ToggleSelected(bool isSelected)
    {
        equippedMark.SetActive(isSelected);
    }
}
