// Scene data of the character panel, item detail, avatar picker and profile (see SceneZero.cs).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneZero
{
    // the parts of the character panel, item detail, avatar picker and profile that start hidden (see SceneZero.cs)
    static readonly string[] customiseHidden =
    {
        "GameControl.pnlChar", "GameControl.avatarSelectControl", "SelectAvatarControl.template",
        "CharacterSelectControl.characterDetailPanel", "CharacterSelectControl.detailBtn",
        "CharacterSelectControl.dummy", "CharacterSelectControl.equipButton", "CharacterSelectControl.fragmentBar",
        "CharacterSelectControl.myCam", "CharacterSelectControl.petPreviewContainer",
        "CharacterSelectControl.roboPreviewContainer", "CharacterSelectControl.selectedPet",
        "CharacterSelectControl.selectedRotater", "CharacterSelectControl.weaponPrefabContainer",
        "CharacterSelectControl.charCardTemplate", "CharacterSelectControl.weaponCardTemplate",
        "DetailPanel.actionButton", "DetailPanel.pnlBio", "DetailPanel.pnlPassive", "DetailPanel.pnlSkin",
        "DetailPanel.pnlStatusAttack", "DetailPanel.pnlStatusDesc", "DetailPanel.pnlStatusHealth",
        "DetailPanel.pnlStatusSpeed", "DetailPanel.pnlStatusStamina", "DetailPanel.pnlUlti", "DetailPanel.statusText",
        "DetailPanel.txtPrice", "InventoryCard.equippedMark", "InventoryCard.lockedMark",
        "InventoryCard.selectedFrame", "TabButton.content", "TabButton.panel", "ProfileScreenControl.pnlProfile",
        "ProfileScreenControl.addButton", "ProfileScreenControl.blockButton", "ProfileScreenControl.btnEditAvatar",
        "ProfileScreenControl.btnEditUsername", "ProfileScreenControl.buttons", "ProfileScreenControl.progressLevel",
        "ProfileScreenControl.removeButton", "ProfileScreenControl.unblockButton"
    };

    static partial void CustomiseData(GameControl game)
    {
        var characters = game.pnlCharSelect.GetComponent<CharacterSelectControl>();
        // the fighter, weapon and pet passive icons of the stat panel; the base, secondary and hair colour tabs
        characters.passiveIcons = Parts<Image>(characters, "Passive", 3).Select(i => i.gameObject).ToArray();
        characters.colorTabButtons = Parts<TabButton>(characters, "ColorTab", 3);
        // the "no pet" card's tap
        characters.btnNoPet.GetComponent<Button>().onClick.AddListener(characters.RemovePet);
        // the five rank tier icons (bronze, silver, gold, diamond, ultimate) the profile and the friend cards show;
        // the profile's rank badge
        var resources = (ResourceManager)SceneRules.SceneInstance(typeof(ResourceManager));
        resources.rankTierIcons = Enumerable.Range(0, 5).Select(i => new Sprite { name = "RankTier" + i }).ToArray();
        RankStars(game.profileControl.rankBadge);
        // the character panel, the item detail, the profile and the avatar picker
        Popup(game.pnlChar, characters.ClosePanelAndSaveColor);
        Popup(characters.characterDetailPanel, characters.characterDetailPanel.GetComponent<DetailPanel>().Close);
        Popup(game.profileControl.pnlProfile, game.profileControl.CloseProfile);
        Popup(game.avatarSelectControl.gameObject, game.avatarSelectControl.CloseAvatarSelect);
    }
}
