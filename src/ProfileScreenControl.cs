/*
 * Shows a player's profile popup and handles username edits. OpenProfile stores the user and calls
 * RefreshUI, which branches on whether the profile is the local player's own. An own profile gets
 * edit buttons and the level bar. Other profiles get block or unblock plus add or remove friend,
 * chosen from the local user's blocked, friend and pending sets. Username edits go out through
 * SendUsernameChange and come back through EditUsernameCallback, which AddListener must register
 * on the client first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProfileScreenControl : MonoBehaviour
{
    [Header("Panel")]
    public GameObject pnlProfile;

    [Header("header")]
    public Image imgAvatar;
    public Text txtName;
    public Text txtLevel;
    public Text txtLevelOther;
    public GameObject progressLevel;
    public Image imgProgressLevel;
    public GameObject btnEditUsername;
    public GameObject btnEditAvatar;
    public RankBadgeControl rankBadge;

    [Header("statistics")]
    public Text txtTotalWin;
    public Text txtTotalKill;
    public Text txtTotalAssist;
    public Text txtTotalBattle;

    [Header("actions")]
    public GameObject buttons;
    public GameObject unblockButton;
    public GameObject blockButton;
    public GameObject addButton;
    public GameObject removeButton;

    /// <summary>
    /// The profile currently shown. RefreshUI, the button handlers and the username callback all
    /// read or change it.
    /// </summary>
    private UserData user;

    public void AddListener()
    {
        GameControl.client.On("editusernamecb", EditUsernameCallback);
    }

    public void OpenProfile(UserData user)
    {
        this.user = user;
        BlurImageEffectScript._current.OpenPopUp(false);
        pnlProfile.SetActive(true);
        GameControl._current.OpenPanel(pnlProfile);

        RefreshUI();
    }

    public void RefreshUI()
    {
        // Ids are compared with Equals against the local user, so viewing one's own profile hides
        // every friend and block action.
        if (user.id.Equals(GameControl.myUserData.id))
        {
            btnEditAvatar.SetActive(true);
            btnEditUsername.SetActive(true);
            progressLevel.SetActive(true);
            buttons.SetActive(false);
        }
        else
        {
            btnEditAvatar.SetActive(false);
            btnEditUsername.SetActive(false);
            progressLevel.SetActive(false);
            // All four action buttons are hidden first so that only the ones chosen below show.
            // This matters because RefreshUI reruns on the same panel after an add or remove.
            removeButton.SetActive(false);
            addButton.SetActive(false);
            blockButton.SetActive(false);
            unblockButton.SetActive(false);
            buttons.SetActive(true);

            if (!GameControl.myUserData.blockedPlayer.ContainsKey(user.id))
            {
                blockButton.SetActive(true);
                // Each handler is replaced rather than added, because the same buttons serve
                // whichever profile was opened last.
                blockButton.GetComponent<Button>().onClick.RemoveAllListeners();
                blockButton.GetComponent<Button>().onClick.AddListener(
                    delegate
                    {
                        GameControl._current.friendControl.BlockPlayer(user.id);
                    }
                );
            }
            else
            {
                unblockButton.SetActive(true);
                unblockButton.GetComponent<Button>().onClick.RemoveAllListeners();
                unblockButton.GetComponent<Button>().onClick.AddListener(
                    delegate
                    {
                        GameControl._current.friendControl.UnblockUser(user.id);
                    }
                );
            }
            
            // A friend gets only the remove button. A non-friend gets the add button unless a
            // request to them is already pending, in which case neither button shows.
            if (GameControl.myUserData.friend.ContainsKey(user.id))
            {
                removeButton.SetActive(true);
                removeButton.GetComponent<Button>().onClick.RemoveAllListeners();
                removeButton.GetComponent<Button>().onClick.AddListener(
                    delegate
                    {
                        GameControl._current.friendControl.RemoveFriend(user.id);
                        // Redraws right after the request so the buttons follow the current friend
                        // and pending sets.
                        RefreshUI();
                    }
                );
            }
            else if(!GameControl._current.friendControl.pendingRequests.Contains(user.id))
            {
                addButton.SetActive(true);
                addButton.GetComponent<Button>().onClick.RemoveAllListeners();
                addButton.GetComponent<Button>().onClick.AddListener(
                    delegate
                    {
                        GameControl._current.friendControl.AddFriend(user.id);
                        RefreshUI();
                    }
                );
            }

        }
        // The equipped avatar is an index into the avatar list, and that entry's code keys the
        // icon lookup.
        imgAvatar.sprite = ResourceManager._current.avatarIcons[AvatarList.avatarData.avatars[user.equippedAvatar].code];
        rankBadge.RefreshBadge(user.rank);
        txtName.text = user.username;
        txtLevel.text = "" + "Lvl. " + user.level;
        txtLevelOther.text = "" + "Lvl. " + user.level;
        imgProgressLevel.fillAmount = user.GetExpPercentage();
        txtTotalBattle.text = "" + user.playCount;

        txtTotalWin.text = "0";
        txtTotalAssist.text = "0";
        txtTotalKill.text = "0";
    }

    public void CloseProfile()
    {
        BlurImageEffectScript._current.ClosePopUp(pnlProfile, pnlProfile.GetComponent<ImageCloseAnimation>().animationTime);
        GameControl._current.ClosePanel(pnlProfile);
        GameControl._current.ActivateRecentPanel();
    }

    public void OpenUsernameChange()
    {
        GameControl._current.ShowInputName();
        // Prefills the input with the current name and rewires the shared OK button to this
        // screen's send.
        GameControl._current.usernamePnl.textInput.text = user.username;
        GameControl._current.usernamePnl.okBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        GameControl._current.usernamePnl.okBtn.GetComponent<Button>().onClick.AddListener(
            delegate {
                SendUsernameChange();
            }
        );
    }
    
    public void SendUsernameChange()
    {
        if (!string.IsNullOrEmpty(GameControl._current.usernamePnl.textInput.text))
        {
            // The payload is the user id and the new name, joined by a comma.
            GameControl.client.Send("editusername",user.id + "," + GameControl._current.usernamePnl.textInput.text);
            Debug.Log("oke");
        }
        else
        {
            GameControl._current.ShowAlert(0, "USERNAME CANNOT BE EMPTY!", "ERROR");
        }
    }

    void EditUsernameCallback(string data)
    {
        // The first integer field of the reply selects the response code. Unknown codes are
        // ignored.
        EditUsernameResponseCodes responseCode = (EditUsernameResponseCodes)Data.GetInt(data, 0);
        switch (responseCode)
        {
            case EditUsernameResponseCodes.Exist:
                GameControl._current.ShowAlert(0, "TRY DIFFERENT USERNAME!", "ERROR");
                break;
            
            case EditUsernameResponseCodes.Success:
                GameControl._current.usernamePnl.StartClosePanel();
                // The new name is read back from the input field, so the field must still hold the
                // text that was sent.
                user.username = GameControl._current.usernamePnl.textInput.text;
                txtName.text = user.username;
                GameControl._current.RefreshUIUserData(0);
                break;

            case EditUsernameResponseCodes.Forbidden:
                GameControl._current.ShowAlert(0, "USERNAME CONTAINS FORBIDDEN WORD!", "ERROR");
                break;

            // A failed edit shows the same message as an empty name.
            case EditUsernameResponseCodes.Failed:
                GameControl._current.ShowAlert(0, "USERNAME CANNOT BE EMPTY!", "ERROR");
                break;

            default:
                break;
        }
    }
}
