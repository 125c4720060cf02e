/*
 * Drives the social features end to end: each test boots the game client in a GameHarness against
 * a server and creates the other accounts as WireClients that log in over the socket. Relations
 * are seeded straight into the server's account table through Server.Read. The game is then
 * stepped frame by frame until its UI reflects what the other clients sent, and the payloads those
 * clients receive are read back. Tests that start their own server stop it in a finally block, so
 * a failed assertion does not leave it running.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Jobs: friends, chat, party lobby, invitations and matchmaking, through FriendListManager, FriendCard,
// ChatControl, LobbyController, LobbyUI and the server stand-in; the other players are plain wire clients.
public class SocialTests
{
    /// <summary>The game loads a saved account (made on the server beforehand) as a returning player and reaches the menu.</summary>
    static GameHarness Returning(Server server, string userId)
    {
        // A fresh temporary directory per call keeps each harness's save file apart. The save
        // holds only the user id, so the game logs into that existing account rather than creating
        // a new guest.
        var dir = Directory.CreateTempSubdirectory("game").FullName;
        using (var f = File.Create(Path.Combine(dir, "savedata.xml")))
            new XmlSerializer(typeof(SaveData)).Serialize(f, new SaveData { userId = userId });
        var h = new GameHarness(server, dir);
        // Login completes over several frames, so the harness steps until the static flag is set
        // before passing the title screen and dismissing popups; the caller then starts at the
        // main menu.
        h.StepUntil(() => GameControl.isLoggedIn);
        h.TapToStart();
        h.ClosePopups();
        return h;
    }

    /// <summary>Ann, logged in, at her friend panel.</summary>
    static GameHarness AtFriendPanel()
    {
        // Uses the harness's own server, reachable afterwards as h.Server, with a new guest
        // account, unlike Returning, which loads a saved one.
        var h = new GameHarness();
        h.LoginGuest("Ann");
        h.TapToStart();
        h.Game.OpenFriendPanel();
        return h;
    }

    static WireClient Player(Server server, string name)
    {
        // Each player is its own socket connection. Disposing it disconnects that account, which
        // is how the first test makes Bea go offline.
        var c = new WireClient(server.Port);
        c.Login(name);
        return c;
    }

    static void Link(Server server, string a, string b, bool block = false)
    {
        // Read runs the lambda against the server state and returns its result; the 0 only
        // satisfies that return. A friendship is written on both accounts, while a block is
        // one-sided and recorded only on a's list.
        server.Read(s =>
        {
            if (block) s.Accounts[a].Blocked.Add(b);
            else { s.Accounts[a].Friends.Add(b); s.Accounts[b].Friends.Add(a); }
            return 0;
        });
    }

    /// <summary>The cards a list shows, in order (the template, first child of the content, stays hidden).</summary>
    static List<FriendCard> Shown(ScrollRect list)
    {
        // Walks the content's children in order and keeps only the active ones, so the hidden
        // template is skipped and the result follows layout order.
        var content = list.transform.GetChild(0);
        return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i))
            .Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<FriendCard>()).ToList();
    }

    /// <summary>
    /// Evaluated on every access, so after one harness is disposed and another built, it points at
    /// the new game's manager.
    /// </summary>
    static FriendListManager Friends => GameControl._current.friendControl;

    [Fact]
    public void FriendListShowsFriendsBlockedAndRequestsFromTheServerAndFollowsStatusChanges()
    {
        var server = GameHarness.StartServer();
        try
        {
            // Ann's account is created by a short-lived client whose connection closes before the
            // game logs in as her, so the game holds her only session.
            using var bea = Player(server, "Bea");
            using var cid = Player(server, "Cid");
            using var dan = Player(server, "Dan");
            string ann;
            using (var device = Player(server, "Ann"))
                ann = device.Id;
            // Bea becomes a mutual friend, Cid is blocked by Ann, and Dan leaves a pending
            // request, giving exactly one entry for each of tabs 0, 1 and 2.
            Link(server, ann, bea.Id);
            Link(server, ann, cid.Id, block: true);
            dan.Send("addfriend", ann);
            // Seeded before Ann logs in so that her first friend list already carries it; Bea's
            // card must then read level 3.
            server.Read(s => s.Accounts[bea.Id].Experience = 250);
            using var h = Returning(server, ann);

            // Only Bea shows on the friends tab: the blocked account and the requester stay off
            // it, and the lobby's friend list holds the same single card.
            var card = Assert.Single(Shown(Friends.friendListRect));
            Assert.Equal("Bea", card.usernameTxt.text);
            Assert.Equal("level 3", card.levelTxt.text);
            Assert.Equal("<color=green>online</color>", card.userStatusTxt.text);
            Assert.Equal("Bea", Assert.Single(Shown(Friends.lobbyFriendRect)).usernameTxt.text);
            Assert.Equal("Friend List (1 online)", Friends.txtFriendListTitle.text);
            Assert.True(h.Game.notifFriend.activeSelf);
            // The badge wiggles by rotation. Stepping at most 60 frames of 0.05 s (3 s) and
            // stopping at the first non-zero z angle proves it animates without depending on the
            // exact phase.
            bool wiggled = false;
            for (int i = 0; i < 60 && !wiggled; i++, h.Step(0.05f))
                wiggled = h.Game.notifFriend.transform.localEulerAngles.z != 0;
            Assert.True(wiggled);

            h.Game.OpenFriendPanel();
            Friends.ChangeTab(1);
            Assert.Equal("Cid", Assert.Single(Shown(Friends.friendListRect)).usernameTxt.text);
            // Viewing the requests tab is what clears the badge, so the badge is checked only
            // after this tab change; tab 3 is the search tab, empty with its search text shown.
            Friends.ChangeTab(2);
            Assert.Equal("Dan", Assert.Single(Shown(Friends.friendListRect)).usernameTxt.text);
            Assert.False(h.Game.notifFriend.activeSelf);
            Friends.ChangeTab(3);
            Assert.Empty(Shown(Friends.friendListRect));
            Assert.True(Friends.txtSearch.activeSelf);
            Friends.ChangeTab(0);

            // Bea's disconnect reaches Ann asynchronously, so the title count is polled; both
            // lists must then show her offline.
            bea.Dispose();
            h.StepUntil(() => Friends.txtFriendListTitle.text == "Friend List (0 online)");
            Assert.Equal("<color=grey>offline</color>", Assert.Single(Shown(Friends.friendListRect)).userStatusTxt.text);
            Assert.Equal("<color=grey>offline</color>", Assert.Single(Shown(Friends.lobbyFriendRect)).userStatusTxt.text);

            // Eve asks while Ann plays, and Ann sees it: on the next start it lights no badge
            using var eve = Player(server, "Eve");
            eve.Send("addfriend", ann);
            // The live request lights the badge and viewing tab 2 clears it. The restart below
            // checks that this seen state survives, although the request itself stays pending.
            h.StepUntil(() => h.Game.notifFriend.activeSelf);
            Friends.ChangeTab(2);
            Assert.False(h.Game.notifFriend.activeSelf);
            // The first harness is disposed before the second starts on the same data directory,
            // so only one game instance is live and it loads what the first one saved.
            h.Dispose();
            using var again = new GameHarness(server, h.DataDir);
            again.StepUntil(() => GameControl.isLoggedIn);
            again.TapToStart();
            again.ClosePopups();
            Assert.False(again.Game.notifFriend.activeSelf);
        }
        finally
        {
            // Runs even after a failed assertion, so the server started above never outlives the
            // test.
            server.Stop();
        }
    }

    [Fact]
    public void SearchAddAcceptRemoveBlockAndUnblockReachTheOtherAccounts()
    {
        using var h = AtFriendPanel();
        string ann = GameControl.myUserData.id;
        using var bea = Player(h.Server, "Bea");
        using var cid = Player(h.Server, "Cid");

        // search twice (each answer redraws the card), then one tap sends one request
        Friends.ChangeTab(3);
        // The lower-case and upper-case queries both find Bea. The second answer redraws the same
        // card, so a duplicated card would fail Assert.Single.
        Friends.SearchPlayer("be");
        h.StepUntil(() => Shown(Friends.friendListRect).Count == 1);
        Friends.SearchPlayer("BE");
        h.Step(0.5f);
        var found = Assert.Single(Shown(Friends.friendListRect));
        Assert.Equal("Bea", found.usernameTxt.text);
        Assert.True(Friends.pnlFriendList.activeInHierarchy && found.usernameTxt.gameObject.activeInHierarchy);
        // The tap hides the add button at once, so the request cannot be sent twice. The first
        // comma field of the payload is the sender's id, and half a second later Bea still holds
        // exactly one request.
        Tap(found.addFriendBtn);
        Assert.False(found.addFriendBtn.gameObject.activeSelf);
        Assert.Equal(ann, bea.WaitFor("friendreq").Split(',')[0]);
        h.Step(0.5f);
        Assert.Single(bea.Payloads("friendreq"));
        Assert.Contains(bea.Id, Friends.pendingRequests);

        // Bea accepts: both are friends
        bea.Send("confirmfriend", ann);
        // Acceptance arrives asynchronously; once Bea is in Ann's friend dictionary, her id must
        // also have left the pending set.
        h.StepUntil(() => GameControl.myUserData.friend.ContainsKey(bea.Id));
        Assert.DoesNotContain(bea.Id, Friends.pendingRequests);

        // Cid asks: the request shows with its badge; accepting makes both friends
        cid.Send("addfriend", ann);
        h.StepUntil(() => h.Game.notifFriend.activeSelf);
        Friends.ChangeTab(2);
        var request = Assert.Single(Shown(Friends.friendListRect));
        Assert.Equal("Cid", request.usernameTxt.text);
        // Accepting sends setfrienddata to Cid, and the server is then checked for the friendship
        // on both accounts.
        Tap(request.accFriendBtn);
        Assert.Equal(ann, cid.WaitFor("setfrienddata").Split(',')[0]);
        Assert.True(h.Server.Read(s => s.Accounts[cid.Id].Friends.Contains(ann) && s.Accounts[ann].Friends.Contains(cid.Id)));
        Friends.ChangeTab(0);
        h.Step(0.5f);
        // Sorted before comparing, because the order of the two friends in the list is not what
        // this test checks.
        Assert.Equal(new[] { "Bea", "Cid" }, Shown(Friends.friendListRect).Select(c => c.usernameTxt.text).OrderBy(n => n));

        // remove Bea after the confirm alert: she is told
        Tap(Shown(Friends.friendListRect).First(c => c.usernameTxt.text == "Bea").removeBtn);
        // The remove button only opens a confirmation notice; Bea receives nothing until OK is
        // tapped.
        h.Step(0.5f);
        Assert.Equal("Are you sure you want to remove <i>Bea</i> from your friends list ?", h.Game.noticePnl.noticeTxt.text);
        Tap(h.Game.noticePnl.okBtn);
        Assert.Equal(ann, bea.WaitFor("autoremovefriend"));
        Assert.Equal("Cid", Assert.Single(Shown(Friends.friendListRect)).usernameTxt.text);
        // Cid moves up into Bea's slot, in both lists
        h.Step(0.5f);
        // Once layout settles, the remaining card sits in the first slot at y = -15 in both the
        // panel list and the lobby list, so removal repacks the lists instead of leaving a gap.
        Assert.Equal(-15, Assert.Single(Shown(Friends.friendListRect)).GetComponent<RectTransform>().anchoredPosition3D.y);
        Assert.Equal(-15, Assert.Single(Shown(Friends.lobbyFriendRect)).GetComponent<RectTransform>().anchoredPosition3D.y);

        // block Cid (from his profile): gone from both friend lists, listed as blocked; then unblock
        Friends.BlockPlayer(cid.Id);
        h.StepUntil(() => GameControl.myUserData.blockedPlayer.ContainsKey(cid.Id));
        Assert.Empty(Shown(Friends.lobbyFriendRect));
        Assert.Equal(ann, cid.WaitFor("autoremovefriend", 1));
        Friends.ChangeTab(1);
        var blocked = Assert.Single(Shown(Friends.friendListRect));
        // Unblocking empties both the blocked tab and Ann's blocked set on the server.
        Tap(blocked.unblockBtn);
        h.Step(0.5f);
        Assert.Empty(Shown(Friends.friendListRect));
        Assert.Empty(h.Server.Read(s => s.Accounts[ann].Blocked));
    }

    [Fact]
    public void GlobalLobbyAndPrivateChatReachTheOtherAccount()
    {
        using var h = new GameHarness();
        h.LoginGuest("Ann");
        h.TapToStart();
        h.ClosePopups();
        string ann = GameControl.myUserData.id;
        using var bea = Player(h.Server, "Bea");
        var chat = h.Game.chatControl;

        chat.OpenChat();
        Assert.True(chat.isiChat.gameObject.activeInHierarchy);
        // The payload is comma-separated, with the sender's id first and the text last. The comma
        // typed in the text is replaced by a space, so Bea receives "hi  all" with two spaces.
        chat.isiChat.text = "hi, all";
        chat.SendChat();
        Assert.Equal(ann + ",0,Ann,hi  all", bea.WaitFor("chat"));
        bea.Send("chat", "hello");
        // Ann's own line is card 0 and Bea's reply is card 1; the bottom strip shows the latest
        // global line with the sender's name in a colour tag.
        h.StepUntil(() => chat.globalChatCards.Count == 2);
        var card = chat.globalChatCards[1].GetComponent<ChatContent>();
        Assert.Equal("Bea", card.userName.text);
        Assert.Equal("hello", card.chatText.text);
        Assert.Equal("<color=#00ffffff>[Bea]</color> : hello", chat.bottomChatText.text);

        // in a lobby together
        h.Game.lobbyControl.OpenLobby(0);
        // The lobby must exist, with Ann counted, before Bea joins it by the owner's id.
        h.StepUntil(() => LobbyController.users.Count == 1);
        bea.Send("JoinLobby", ann);
        h.StepUntil(() => LobbyController.users.Count == 2);
        // Tab 1 is the lobby channel, so SendChat goes out as lobbychat. Lobby lines reach the
        // bottom strip under a different colour tag from global ones.
        chat.ChangeTab(1);
        chat.isiChat.text = "ready?";
        chat.SendChat();
        Assert.Equal(ann + ",0,Ann,ready?", bea.WaitFor("lobbychat"));
        bea.Send("lobbychat", "yes");
        h.StepUntil(() => chat.lobbyChatCards.Count == 2);
        Assert.Equal("yes", chat.lobbyChatCards[1].GetComponent<ChatContent>().chatText.text);
        Assert.Equal("<color=#FFED00FF>[Bea]</color> : yes", chat.bottomChatText.text);

        // a private message shows on the private tab, and the reply there goes to its sender
        bea.Send("privchat", ann + ",psst");
        // The private tab's cards live under chatContainer[3]; its child count is polled until
        // Bea's message arrives.
        var privat = chat.chatContainer[3];
        h.StepUntil(() => privat.childCount == 1);
        Assert.Equal(("Bea", "psst"), (privat.GetChild(0).GetComponent<ChatContent>().userName.text, privat.GetChild(0).GetComponent<ChatContent>().chatText.text));
        // On tab 3 the reply goes back to the last private sender as privchat.
        chat.ChangeTab(3);
        chat.isiChat.text = "hush";
        chat.SendChat();
        Assert.Equal(ann + ",0,Ann,hush", bea.WaitFor("privchat"));
    }

    [Fact]
    public void PartyLobbyInvitesJoinsReadiesCustomisesMatchmakesAndLeaves()
    {
        var server = GameHarness.StartServer();
        // The current culture is saved here and restored in finally, because the test switches it
        // mid-way.
        var culture = CultureInfo.CurrentCulture;
        try
        {
            // A long match wait keeps matchmaking from completing while it is started and then
            // cancelled.
            server.MatchWaitMs = 60000;
            using var bea = Player(server, "Bea");
            string ann;
            using (var device = Player(server, "Ann"))
                ann = device.Id;
            Link(server, ann, bea.Id);
            using var h = Returning(server, ann);
            var lobby = h.Game.lobbyControl;
            var ui = lobby.ui;

            // Alone in the lobby, Ann's slot is marked both owner and ready, and the second slot
            // stays hidden.
            lobby.OpenLobby(0);
            h.StepUntil(() => ui.gameObject.activeSelf);
            Assert.Same(ui.gameObject, h.Game.activePanels[0]);
            Assert.Equal("Ann", ui.users[0].usernameTxt.text);
            Assert.True(ui.users[0].usernameTxt.gameObject.activeInHierarchy);
            Assert.True(ui.users[0].ownerMark.activeSelf && ui.users[0].readyMark.activeSelf);
            Assert.False(ui.users[1].gameObject.activeSelf);

            // invite Bea from her card in the lobby's friend list; she joins, not ready yet
            Tap(Assert.Single(Shown(h.Game.friendControl.lobbyFriendRect)).inviteBtn);
            Assert.Equal(ann, bea.WaitFor("invitelobby").Split(',')[0]);
            bea.Send("JoinLobby", ann);
            h.StepUntil(() => ui.users[1].gameObject.activeSelf);
            Assert.Equal("Bea", ui.users[1].usernameTxt.text);
            // Start stays disabled until every member is ready; Bea's LobbyReady "1" then enables
            // it.
            Assert.False(ui.users[1].readyMark.activeSelf || ui.startButton.interactable);
            bea.Send("LobbyReady", "1");
            h.StepUntil(() => ui.users[1].readyMark.activeSelf);
            Assert.True(ui.startButton.interactable);

            // Bea changes fighter and colours, then closes her character panel; Ann's phone writes 0,5 for 0.5
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            server.Read(s =>
            {
                var b = s.Accounts[bea.Id];
                b.Character = 1;
                Account.Get(b.Robos, 1).Skins[0] = new[] { "1;0.5;0", "default", "default" };
                return 0;
            });
            // customdone makes Ann's game pick up Bea's new character and skin. The skin string
            // uses a dot decimal, so the color1 check fails if it is parsed with the German
            // decimal comma.
            bea.Send("customdone", "");
            h.StepUntil(() => LobbyController.users[1].equippedCharacter == 1);
            Assert.Equal(new Color(1, 0.5f, 0), LobbyController.users[1].robos[1].skins[0].color1);

            // the owner starts matchmaking and cancels it
            lobby.ButtonReady();
            h.StepUntil(() => lobby.isFinding);
            Assert.True(ui.findingMatchPnl.activeSelf);
            Assert.Equal("1", bea.WaitFor("findingmatch"));
            // 2.1 s rather than 2, so the timer has safely passed the two-second mark and shows
            // 00:02.
            h.Step(2.1f);
            Assert.Equal("00:02", lobby.timer.timerTxt.text);
            lobby.ButtonReady();
            h.StepUntil(() => !lobby.isFinding);
            Assert.Equal("0", bea.WaitFor("findingmatch", 2));

            // Ann leaves (Escape): Bea owns the lobby and invites her back; Ann, in her friend list, joins from the
            // invitation card, and the friend list closes for the lobby
            h.Step(1.5f);
            // Escape leaves the lobby: the server hands ownership to Bea, and a second later the
            // lobby panel is no longer in front.
            Input.PressKey(KeyCode.Escape);
            h.Step(0.1f);
            Assert.Equal(bea.Id, bea.WaitFor("lobbyowner"));
            h.Step(1);
            Assert.NotSame(ui.gameObject, h.Game.activePanels[0]);
            bea.Send("InviteLobby", ann);
            h.StepUntil(() => lobby.inviteBtn.activeSelf);
            var invitation = lobby.invitationParent.GetChild(2).GetComponent<InvitationCard>();
            Assert.Equal("Bea invited you", invitation.invitationText.text);
            h.Game.OpenFriendPanel();
            // Joining while the friend panel is open must close it, putting the lobby in front
            // with the main panel behind it.
            invitation.JoinLobby();
            h.StepUntil(() => lobby.owner != null);
            h.Step(0.5f);
            Assert.False(h.Game.friendControl.pnlFriendList.activeSelf);
            Assert.Same(ui.gameObject, h.Game.activePanels[0]);
            Assert.Same(h.Game.pnlMain, h.Game.activePanels[1]);
            Assert.Equal(2, LobbyController.users.Count);
            // As joiner, Ann sees the owner Bea first, carrying the seeded character and colour.
            // Her own button reads Ready rather than Start, and Bea's friend status is teaming.
            Assert.Same(LobbyController.users[0], lobby.owner);
            Assert.Equal(1, LobbyController.users[0].equippedCharacter);
            Assert.Equal(new Color(1, 0.5f, 0), LobbyController.users[0].robos[1].skins[0].color1);
            Assert.Equal("Ready", ui.startButton.transform.GetChild(0).GetComponent<Text>().text);
            Assert.Equal(UserStatus.teaming, GameControl.myUserData.friend[bea.Id].status);

            // Bea leaves: Ann owns the lobby
            bea.Send("leaveLobby", "");
            // When the owner leaves, ownership returns to Ann, now the only member, with the owner
            // and ready marks and a Start button.
            h.StepUntil(() => lobby.owner == GameControl.myUserData);
            Assert.Single(LobbyController.users);
            Assert.Equal("Start", ui.startButton.transform.GetChild(0).GetComponent<Text>().text);
            Assert.True(ui.users[0].ownerMark.activeSelf && ui.users[0].readyMark.activeSelf);
            Assert.True(ui.gameObject.activeSelf);
        }
        finally
        {
            // Restores the culture even if an assertion failed, so later tests parse numbers as
            // before.
            CultureInfo.CurrentCulture = culture;
            server.Stop();
        }
    }

    [Fact]
    public void DecliningARequestDropsItAndItsBadge()
    {
        using var h = AtFriendPanel();
        string ann = GameControl.myUserData.id;
        using var bea = Player(h.Server, "Bea");
        Friends.ChangeTab(2);
        bea.Send("addfriend", ann);
        h.StepUntil(() => h.Game.notifFriend.activeSelf);
        Friends.ChangeTab(2);
        // Declining uses the same remove button as a friend card; afterwards the card is gone, the
        // badge is off and Bea's pending list on the server is empty.
        Tap(Assert.Single(Shown(Friends.friendListRect)).removeBtn);
        h.StepUntil(() => Shown(Friends.friendListRect).Count == 0);
        Assert.False(h.Game.notifFriend.activeSelf);
        Assert.Empty(h.Server.Read(s => s.Accounts[bea.Id].Pending));
    }

    [Fact]
    public void MatchmakingWaitsForEveryoneReadyThenStartsTheMatchAfterTheWait()
    {
        using var h = new GameHarness();
        // A 300 ms wait lets matchmaking finish within the test's stepping.
        h.Server.MatchWaitMs = 300;
        h.LoginGuest("Ann");
        h.TapToStart();
        h.ClosePopups();
        string ann = GameControl.myUserData.id;
        using var bea = Player(h.Server, "Bea");
        var lobby = h.Game.lobbyControl;
        lobby.OpenLobby(0);
        h.StepUntil(() => lobby.owner != null);
        bea.Send("JoinLobby", ann);
        h.StepUntil(() => LobbyController.users.Count == 2);
        // A press before Bea is ready does not start finding; only after her LobbyReady does
        // readyStatus turn true and the second press take effect.
        lobby.ButtonReady();
        h.Step(0.5f);
        Assert.False(lobby.isFinding);
        bea.Send("LobbyReady", "1");
        h.StepUntil(() => lobby.readyStatus);
        lobby.ButtonReady();
        h.StepUntil(() => lobby.isFinding);
        // When matchmaking completes, the server clears Ann's lobby and both accounts hold status
        // 1.
        h.StepUntil(() => h.Server.Read(s => s.Accounts[ann].Lobby == null));
        Assert.Equal(new[] { 1, 1 }, h.Server.Read(s => new[] { s.Accounts[ann].Status, s.Accounts[bea.Id].Status }));
        // the party plays on one team
        h.StepUntil(() => BattleController.matchStart && BattleController._current.players.Values.Any(r => r.nama == "Bea"));
        // Bea, the party member, gets the same team index as the player.
        Assert.Equal(BattleController._current.myRobo.teamIdx, BattleController._current.players.Values.First(r => r.nama == "Bea").teamIdx);
    }
}
