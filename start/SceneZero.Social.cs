// Scene data of friends, chat and the party lobby (see SceneZero.cs).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneZero
{
    // the parts of friends, chat and the lobby that start hidden (see SceneZero.cs)
    static readonly string[] socialHidden =
    {
        "GameControl.notifFriend", "FriendListManager.pnlFriendList", "FriendListManager.txtNoData",
        "FriendListManager.txtSearch", "FriendListManager.standardFriendCard", "FriendListManager.lobbyFriendCard",
        "FriendCard.accFriendBtn", "FriendCard.addFriendBtn", "FriendCard.inviteBtn", "FriendCard.removeBtn",
        "FriendCard.unblockBtn", "ChatControl.chatPnl", "ChatControl.chatBottom", "ChatControl.inGameChatPnl",
        "ChatControl.chatCard", "LobbyController.ui", "LobbyController.timer", "LobbyController.invitationParent",
        "LobbyController.inviteBtn", "LobbyController.oGInvitationCard", "LobbyUI.customizeBtn",
        "LobbyUI.findingMatchPnl", "LobbyUI.startButton", "LobbyUserCard.ownerMark", "LobbyUserCard.petImg",
        "LobbyUserCard.readyMark"
    };

    static partial void SocialData(GameControl game)
    {
        // the friend panel's tabs (friends, blocked, requests, search); each card template is the first child of its
        // list's scroll content, where the cards made from it go
        var friends = game.friendControl;
        friends.btnTabs = Parts<TabButton>(friends, "Tab", 4).Select(t => t.gameObject).ToArray();
        friends.standardFriendCard.transform.SetParent(friends.friendListRect.transform.GetChild(0), false);
        friends.lobbyFriendCard.transform.SetParent(friends.lobbyFriendRect.transform.GetChild(0), false);
        // the chat lists (global, lobby, room, private), each the content of a scroll view
        var chat = game.chatControl;
        chat.chatContainer = Parts<ScrollRect>(chat.chatPnl.GetComponent<Transform>(), "ChatScroll", 4)
            .Select(s => s.transform.GetChild(0).GetChild(0)).ToArray();
        // the lobby panel with its three member slots; the invitation list starts with its toggle and card template
        var lobby = game.lobbyControl;
        game.pnlLobby = lobby.ui.gameObject;
        lobby.ui.users = Parts<LobbyUserCard>(lobby.ui, "Member", 3);
        lobby.ui.viewDetailButton.transform.SetParent(Parts<RectTransform>(lobby.ui, "MemberDetail", 1)[0], false);
        lobby.inviteBtn.transform.SetParent(lobby.invitationParent, false);
        lobby.oGInvitationCard.transform.SetParent(lobby.invitationParent, false);
        // the popups and the lobby; the friend request badge wiggles; the in-game chat fades out when closed
        Popup(friends.pnlFriendList, friends.CloseFriendList);
        Popup(lobby.ui.gameObject, lobby.CloseLobby);
        Popup(chat.chatPnl, chat.CloseChat);
        FadeOut(chat.inGameChatPnl);
        Badge(game.notifFriend, NotificationType.wiggle);
    }
}
