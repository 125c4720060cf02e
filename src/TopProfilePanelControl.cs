using UnityEngine;
using UnityEngine.UI;

/// <summary>The main menu's top profile panel: the player's avatar, name, level and experience bar.</summary>
public class TopProfilePanelControl : MonoBehaviour
{
    public Image imgAvatar;
    public Text txtName;
    public Text txtLevel;
    public Image imgProgressLevel;

    public void RefreshProfileDetail()
    {
        UserData user = GameControl.myUserData;
        imgAvatar.sprite = ResourceManager._current.avatarIcons[AvatarList.avatarData.avatars[user.equippedAvatar].code];
        txtName.text = user.username;
        txtLevel.text = "" + "Lvl. " + user.level;
        imgProgressLevel.fillAmount = user.GetExpPercentage();
    }
}
