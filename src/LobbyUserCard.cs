/*
 * Fills one lobby slot from a UserData. The fighter and weapon icons show the skin equipped on the
 * equipped item. The pet icon appears only when a pet is equipped. SetReady changes just the ready
 * mark, so a ready change needs no full redraw.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One member slot of the party lobby: name, fighter, weapon and pet icons, the owner mark and the
/// ready mark.
/// </summary>
public class LobbyUserCard : MonoBehaviour
{
    public Text usernameTxt;
    public Image characterImg;
    public Image weaponImg;
    public Image petImg;
    public GameObject ownerMark;
    public GameObject readyMark;

    public void Set(UserData user, bool isOwner, bool isReady)
    {
        usernameTxt.text = user.username;
        characterImg.sprite = ResourceManager._current.GetItemCardIcon(0, user.equippedCharacter, user.robos[user.equippedCharacter].equippedSkin);
        weaponImg.sprite = ResourceManager._current.GetItemCardIcon(1, user.equippedWeapon, user.weapons[user.equippedWeapon].equippedSkin);
        // With no pet, equippedPet is negative. The image is hidden and keeps its old sprite,
        // because indexing pets with a negative index would throw.
        petImg.gameObject.SetActive(user.equippedPet >= 0);
        if (user.equippedPet >= 0)
        {
            petImg.sprite = ResourceManager._current.GetItemCardIcon(2, user.equippedPet, user.pets[user.equippedPet].equippedSkin);
        }
        ownerMark.SetActive(isOwner);
        SetReady(isReady);
    }

    public void SetReady(bool isReady)
    {
        readyMark.SetActive(isReady);
    }
}
