/*
 * Fills one reusable list card from a Friend record in four modes: a friend, a blocked user, a
 * search result or an incoming friend request. Each mode sets the rank icon, username and avatar.
 * It then shows or hides the optional buttons and rebinds their click listeners to actions for
 * that record's id on the friend control, the lobby or the profile view. Button fields may be
 * unassigned on a given card layout, so each one is checked for null before use. The image and
 * text fields are used directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendCard : MonoBehaviour {

    public Image rankImg;
    public Image profileImg;
    public Text usernameTxt;
    public Text levelTxt;
    public Text userStatusTxt;
    public Button inviteBtn;
    public Button removeBtn;
    public Button profileBtn;
    public Button addFriendBtn;
    public Button accFriendBtn;
    public Button unblockBtn;

    public void Set(Friend friend)
    {
        // The first entry of the current rank tier picks one of five icons through
        // GetRankTierIndex.
        rankImg.sprite 
            = ResourceManager._current
            .rankTierIcons[GetRankTierIndex(friend.rank.GetCurrentRankTier()[0])];

        usernameTxt.text = friend.username;

        // Cleared and hidden up front; Set shows it again only for an online friend.
        if (inviteBtn != null)
        {
            inviteBtn.onClick.RemoveAllListeners();
            inviteBtn.gameObject.SetActive(false);
        }
        // The avatar is found by the record's avatarid in AvatarList, then by that avatar's code
        // among the icons.
        profileImg.sprite
            = ResourceManager._current
            .avatarIcons[AvatarList.avatarData.avatars[friend.avatarid].code];
        levelTxt.text = "level " + friend.level;
        // Opens a color tag by status. The status name and closing tag are appended after the
        // switch, so online shows as "<color=green>online</color>".
        switch (friend.status)
        {
            case UserStatus.inbattle:
                userStatusTxt.text = "<color=purple>" ;
                break;
            case UserStatus.online:
                userStatusTxt.text = "<color=green>";
                if (inviteBtn != null)
                {
                    inviteBtn.gameObject.SetActive(true);
                    // The listener captures this friend, so the invite goes to the id shown when
                    // the card was filled.
                    inviteBtn.onClick.AddListener(delegate { LobbyController._current.InviteToLobby(friend.id); });
                }
                break;
            case UserStatus.offline:
                userStatusTxt.text = "<color=grey>";
                break;
            case UserStatus.teaming:
                userStatusTxt.text = "<color=orange>"; 
                break;
            default:
                break;
        }
        userStatusTxt.text += friend.status.ToString() + "</color>";

        // A friend card offers neither accept nor add, only remove.
        if (accFriendBtn != null)
        {
            accFriendBtn.gameObject.SetActive(false);
        }
        if (addFriendBtn != null)
        {
            addFriendBtn.gameObject.SetActive(false);
        }
        if (removeBtn != null)
        {
            removeBtn.gameObject.SetActive(true);
            // Cleared before adding, so a reused card prompts only for the friend shown now.
            removeBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            removeBtn.GetComponent<Button>().onClick.AddListener(delegate {
                GameControl._current.ShowAlert(0, "Are you sure you want to remove <i>" + friend.username + "</i> from your friends list ?", "Are You Sure?"
                        , false, 0.2f);
                // The OK listener goes onto the shared notice panel, which ShowAlert has just
                // cleared, so confirming acts on this friend alone.
                GameControl._current.noticePnl.okBtn.GetComponent<Button>().onClick.AddListener(delegate
                {
                    GameControl._current.friendControl.RemoveFriend(friend.id);
                });
            });
        }
        if(profileBtn != null)
        {
            // Cleared first so a click opens only the profile of the record now on the card.
            profileBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            profileBtn.GetComponent<Button>().onClick.AddListener(delegate {
                GameControl._current.GetPlayerProfile(friend.id);
            });
        }
    }

    /// <summary>
    /// Works like Set, but hides remove, shows unblock and never shows invite, whatever the status.
    /// </summary>
    public void SetBlockedCard(Friend friend)
    {
        rankImg.sprite
            = ResourceManager._current.rankTierIcons[GetRankTierIndex(friend.rank.GetCurrentRankTier()[0])];

        usernameTxt.text = friend.username;
        if (inviteBtn != null)
        {
            inviteBtn.onClick.RemoveAllListeners();
            inviteBtn.gameObject.SetActive(false);
        }
        profileImg.sprite
            = ResourceManager._current
            .avatarIcons[AvatarList.avatarData.avatars[friend.avatarid].code];

        switch (friend.status)
        {
            case UserStatus.inbattle:
                userStatusTxt.text = "<color=purple>";
                break;
            case UserStatus.online:
                userStatusTxt.text = "<color=green>";
                break;
            case UserStatus.offline:
                userStatusTxt.text = "<color=grey>";
                break;
            case UserStatus.teaming:
                userStatusTxt.text = "<color=orange>";
                break;
            default:
                break;
        }
        userStatusTxt.text += friend.status.ToString() + "</color>";

        if (accFriendBtn != null)
        {
            accFriendBtn.gameObject.SetActive(false);
        }
        if (addFriendBtn != null)
        {
            addFriendBtn.gameObject.SetActive(false);
        }
        if (removeBtn != null)
        {
            removeBtn.gameObject.SetActive(false);
        }
        if (unblockBtn != null)
        {
            unblockBtn.gameObject.SetActive(true);
            // Cleared first so a reused card unblocks only the user now shown.
            unblockBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            unblockBtn.GetComponent<Button>().onClick.AddListener(delegate {
                GameControl._current.friendControl.UnblockUser(friend.id);
            });
        }
        if (profileBtn != null)
        {
            profileBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            profileBtn.GetComponent<Button>().onClick.AddListener(delegate {
                GameControl._current.GetPlayerProfile(friend.id);
            });
        }
    }

    /// <summary>
    /// For a search result, the add button appears only when neither side has a request open and
    /// the two users are not already friends.
    /// </summary>
    public void SetSearchCard(Friend user)
    {
        rankImg.sprite 
            = ResourceManager._current.rankTierIcons[GetRankTierIndex(user.rank.GetCurrentRankTier()[0])];

        usernameTxt.text = user.username;
        if (inviteBtn != null)
        {
            inviteBtn.onClick.RemoveAllListeners();
            inviteBtn.gameObject.SetActive(false);
        }
        profileImg.sprite
            = ResourceManager._current
            .avatarIcons[AvatarList.avatarData.avatars[user.avatarid].code];
        levelTxt.text = "level " + user.level;
        // Search and request cards hide the status text.
        userStatusTxt.gameObject.SetActive(false);
        if (accFriendBtn != null)
        {
            accFriendBtn.gameObject.SetActive(false);
        }
        if (addFriendBtn != null)
        {
            Debug.Log(user.id);
            // The three checks cover a request we sent that is still unanswered, a request they
            // sent us, and an existing friend.
            if (GameControl._current.friendControl.pendingRequests.Contains(user.id) // already friended but no response
                || GameControl._current.friendControl.FindFriendRequest(user.id) != null // user is object of friend request
                || GameControl._current.friendControl.FindFriend(user.id) != null)
            {
                addFriendBtn.gameObject.SetActive(false);
            }
            else
            {
                addFriendBtn.gameObject.SetActive(true);
                addFriendBtn.onClick.RemoveAllListeners();
                addFriendBtn.onClick.AddListener(delegate {
                    GameControl._current.friendControl.AddFriend(user.id);
                    // Hiding the button right after sending keeps one card from sending the same
                    // request twice.
                    addFriendBtn.gameObject.SetActive(false);
                });
            }
        }
        if (removeBtn != null)
        {
            removeBtn.gameObject.SetActive(false);
        }
        if (profileBtn != null)
        {
            profileBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            profileBtn.GetComponent<Button>().onClick.AddListener(delegate {
                GameControl._current.GetPlayerProfile(user.id);
            });
        }
    }

    /// <summary>
    /// Shows accept and remove for an incoming request; inviteBtn is not touched here.
    /// </summary>
    public void SetFriendRequestCard(Friend fren)
    {
        rankImg.sprite
            = ResourceManager._current.rankTierIcons[GetRankTierIndex(fren.rank.GetCurrentRankTier()[0])];

        usernameTxt.text = fren.username;

        profileImg.sprite
            = ResourceManager._current.avatarIcons[AvatarList.avatarData.avatars[fren.avatarid].code];
        levelTxt.text = "level " + fren.level;
        userStatusTxt.gameObject.SetActive(false);
        if (accFriendBtn != null)
        {
            accFriendBtn.gameObject.SetActive(true);
            accFriendBtn.onClick.RemoveAllListeners();
            accFriendBtn.onClick.AddListener(delegate {
                // The friend goes into the local friend collection under its id before
                // ConfirmFriend runs, and then the card hides itself.
                GameControl.myUserData.friend.Add(fren.id, fren);
                GameControl._current.friendControl.ConfirmFriend(fren.id);
                gameObject.SetActive(false);
            });
        }
        if (addFriendBtn != null)
        {
            addFriendBtn.gameObject.SetActive(false);
        }
        if (removeBtn != null)
        {
            removeBtn.gameObject.SetActive(true);
            removeBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            // Unlike on the friends list, remove here acts at once with no confirmation alert.
            removeBtn.GetComponent<Button>().onClick.AddListener(delegate {
                GameControl._current.friendControl.RemoveFriend(fren.id);
            });
        }
        if (profileBtn != null)
        {
            profileBtn.GetComponent<Button>().onClick.RemoveAllListeners();
            profileBtn.GetComponent<Button>().onClick.AddListener(delegate {
                GameControl._current.GetPlayerProfile(fren.id);
            });
        }
    }

    /// <summary>
    /// Buckets a tier into five icon slots. Below 1 gives 0, 1 to 3 give 1, 4 to 8 give 2, 9 to 15
    /// give 3, and 16 or more give 4, so tier 10 yields 3.
    /// </summary>
    private int GetRankTierIndex(int currTier)
    {
        if (currTier < 1)
            return 0;
        if (currTier < 4)
            return 1;
        if (currTier < 9)
            return 2;
        if (currTier < 16)
            return 3;
        return 4;
    }
}
