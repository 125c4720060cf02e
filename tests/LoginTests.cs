using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// The start, login and title-screen jobs, through GameControl and the server stand-in.
public class LoginTests
{
    [Fact]
    public void GuestLoginMakesAnAccountAndOpensTheMainMenuWithTheServersBalances()
    {
        using var h = new GameHarness();
        h.LoginGuest("Bob");
        var account = h.MyAccount();
        Assert.Equal("Bob", account.Name);
        h.TapToStart();
        Assert.True(h.Game.pnlMain.activeInHierarchy);
        // The main menu's three counters are compared with the Gold, Gem and Crystal stored on the
        // server account.
        Assert.Equal(account.Gold.ToString(), Counter(h.Game.GoldPnl));
        Assert.Equal(account.Gem.ToString(), Counter(h.Game.greenCoinPnl));
        Assert.Equal(account.Crystal.ToString(), Counter(h.Game.missionCrystalPnl));
        // Popups shown on entering the menu are closed before the top profile is read.
        h.ClosePopups();
        var profile = h.Game.ProfilePnl.GetComponent<TopProfilePanelControl>();
        Assert.True(profile.txtName.gameObject.activeInHierarchy);
        Assert.Equal("Bob", profile.txtName.text);
    }

    [Fact]
    public void SecondStartLogsInWithTheSavedIdWithoutAskingAName()
    {
        // two starts on one data folder, each hosting its own server as the README's start does
        string data;
        // The first harness is disposed at the end of its block, so the second one starts on the
        // same DataDir with nothing else running.
        using (var first = new GameHarness())
        {
            first.LoginGuest("Ann");
            data = first.DataDir;
        }
        using (var h = new GameHarness(dataDir: data))
        {
            // No login call is made here: the saved id alone must log the player in, leaving
            // tap-to-start shown and the login buttons hidden.
            h.StepUntil(() => GameControl.isLoggedIn);
            Assert.True(h.Game.txtTapToStart.activeInHierarchy);
            Assert.False(h.Game.loginBtns.activeInHierarchy);
            Assert.Equal("Ann", GameControl.myUserData.username);
        }
    }

    [Fact]
    public void NameCheckRefusesEmptyTakenAndForbiddenNames()
    {
        using var h = new GameHarness();
        // Account 9 holds the name Taken before the client connects, so the second try below
        // clashes with it.
        h.Server.Read(s => s.Accounts["9"] = new GameServer.Account { Id = "9", Name = "Taken" });
        h.StepUntil(() => GameClient.isConnected && h.Game.loginBtns.activeInHierarchy);
        // A guest login first shows a notice; its OK leads on to the name dialog after the wait.
        h.Game.LoginGuest();
        h.Step(0.5f);
        Tap(h.Game.noticePnl.okBtn);
        h.Step(1.5f);
        // After each refusal the alert closes, the name dialog stays in front and no login has
        // happened.
        foreach (var (name, alert) in new[] { ("", "USERNAME CANNOT BE EMPTY!"), ("Taken", "TRY DIFFERENT USERNAME!"), ("theadmin", "USERNAME CONTAINS FORBIDDEN WORD!") })
        {
            h.Game.usernamePnl.textInput.text = name;
            Tap(h.Game.usernamePnl.okBtn);
            h.StepUntil(() => h.Alert() == alert);
            Tap(h.Game.noticePnl.okBtn);
            h.Step(0.5f);
            Assert.Null(h.Alert());
            Assert.Same(h.Game.usernamePnl.gameObject, h.Game.activePanels[0]);
        }
        Assert.False(GameControl.isLoggedIn);
        // a free name closes the dialog itself, not an alert in its place
        h.Game.usernamePnl.textInput.text = "Free";
        Tap(h.Game.usernamePnl.okBtn);
        h.StepUntil(() => GameControl.isLoggedIn);
        h.Step(0.5f);
        Assert.False(h.Game.usernamePnl.gameObject.activeSelf);
        Assert.Empty(h.Game.activePanels);
    }

    [Fact]
    public void GooglePlayLoginSignsInTheDeviceAccountOrSaysItCannot()
    {
        using (var h = new GameHarness())
        {
            // This block runs before GAME_SOCIAL_ID is set below, and the Google Play login ends
            // in the cannot-login alert.
            h.StepUntil(() => GameClient.isConnected);
            h.Game.LoginGooglePlay();
            h.StepUntil(() => h.Alert() == "CANNOT LOGIN TO GOOGLE PLAY");
        }
        using (var h = new GameHarness())
        {
            // With the variable set, the login leads to the name dialog, and the id ends up on the
            // server account as GoogleId and in SaveData's socialId.
            Environment.SetEnvironmentVariable("GAME_SOCIAL_ID", "g-77");
            h.StepUntil(() => GameClient.isConnected);
            h.Game.LoginGooglePlay();
            h.Step(1.5f);
            h.Game.usernamePnl.textInput.text = "Gina";
            Tap(h.Game.usernamePnl.okBtn);
            h.StepUntil(() => GameControl.isLoggedIn);
            Assert.Equal("g-77", h.Server.Read(s => s.Accounts[GameControl.myUserData.id].GoogleId));
            Assert.Equal("g-77", SaveData._current.socialId);
        }
    }

    [Fact]
    public void ContinuePromptSendsTheAnswer()
    {
        using var h = new GameHarness();
        h.LoginGuest("Cid");
        // The continue prompt is pushed before the title is tapped and appears once it is;
        // answering No clears UnfinishedMatch on the server account.
        h.Server.Push(GameControl.myUserData.id, "continue", "");
        h.Step(0.5f);
        h.TapToStart();
        Assert.Equal("CONTINUE SESSION?", h.Alert());
        Tap(h.Game.noticePnl.noBtn);
        h.Step(0.5f);
        Assert.False(h.Server.Read(s => s.Accounts[GameControl.myUserData.id].UnfinishedMatch));
    }

    [Fact]
    public void KicksAndServerNoticesShowTheirAlerts()
    {
        // configure edits the server before the start: a newer Version kicks the player with the
        // new-version alert, and Maintenance kicks with the maintenance notice.
        using (var h = new GameHarness(configure: s => s.Version = "2.0"))
        {
            h.LoginGuestUntilKicked("Dan");
            h.StepUntil(() => h.Alert() == "NEW VERSION IS AVAILABLE!");
        }
        using (var h = new GameHarness(configure: s => s.Maintenance = true))
        {
            h.LoginGuestUntilKicked("Eve");
            h.StepUntil(() => h.Game.noticePnl.gameObject.activeInHierarchy && h.Game.noticePnl.noticeTxt.text.Contains("under maintenance"));
            // The current game object is kept so the wait can tell that OK reloaded scene 0 and
            // that a new game object with login buttons took its place.
            var before = h.Game;
            h.Step(0.5f); // the name dialog has faded out
            Tap(h.Game.noticePnl.okBtn);
            h.StepUntil(() => h.Game != before && h.Game.loginBtns.activeInHierarchy); // scene 0 again
        }
        using (var h = new GameHarness())
        {
            h.LoginGuest("Fay");
            h.TapToStart();
            // Pushed gameEnded and forcekick messages each show their own alert on the main menu.
            h.Server.Push(GameControl.myUserData.id, "gameEnded", "");
            h.StepUntil(() => h.Alert() == "GAME HAS ENDED");
            h.Server.Push(GameControl.myUserData.id, "forcekick", "");
            h.StepUntil(() => h.Alert() == "UH OH! SOMETHING WENT WRONG");
        }
    }

    [Fact]
    public void AlertButtonsEscapeAndTheBackButtonCloseTheFrontPanelThroughTheScenesCalls()
    {
        using var h = new GameHarness();
        h.LoginGuest("Gus");
        h.Step(0.5f);
        // the guest warning closed on its OK, the name dialog on the accepted name
        Assert.Null(h.Alert());
        Assert.False(h.Game.usernamePnl.gameObject.activeSelf);
        h.TapToStart();
        h.ClosePopups();
        // Each pair is a popup's open action and the panel it brings to the front; for each one,
        // Escape must close the panel and put pnlMain back in front and visible.
        var popups = new (Action open, GameObject panel)[]
        {
            (h.Game.OpenIDRoomInput, h.Game.pnlIdInput), (h.Game.OpenFriendPanel, h.Game.friendControl.pnlFriendList),
            (h.Game.chatControl.OpenChat, h.Game.chatControl.chatPnl), (h.Game.OpenMyProfile, h.Game.profileControl.pnlProfile),
            (h.Game.OpenAvatarSelect, h.Game.avatarSelectControl.gameObject), (h.Game.shopControl.ui.OpenGoldShop, h.Game.pnlGoldShop),
            (h.Game.missionControl.OpenMission, h.Game.missionControl.pnlMission), (MailControl._current.OpenMail, MailControl._current.pnlMail),
            (h.Game.OpenAchievement, h.Game.pnlAchievement), (h.Game.OpenDailyLogin, h.Game.pnlDailyLogin),
        };
        foreach (var (open, panel) in popups)
        {
            open();
            h.Step(1);
            Assert.Same(panel, h.Game.activePanels[0]);
            Input.PressKey(KeyCode.Escape);
            h.Step(1);
            Assert.False(panel.activeInHierarchy, panel.name);
            Assert.Same(h.Game.pnlMain, h.Game.activePanels[0]);
            Assert.True(h.Game.pnlMain.activeInHierarchy);
        }
        // the top back button runs the front panel's back action too
        h.Game.missionControl.OpenMission();
        h.Step(1);
        // Tapping backPanel's first child closes the mission panel the same way Escape does.
        Tap(h.Game.backPanel.transform.GetChild(0));
        h.Step(1);
        Assert.Same(h.Game.pnlMain, h.Game.activePanels[0]);
        Assert.False(h.Game.missionControl.pnlMission.activeInHierarchy);

        // Escape on the menu asks to quit; Escape or No declines, and the alert closes
        foreach (var decline in new Action[] { () => Input.PressKey(KeyCode.Escape), () => Tap(h.Game.noticePnl.noBtn) })
        {
            Input.PressKey(KeyCode.Escape);
            h.Step(0.5f);
            Assert.Equal("QUIT THIS GAME?", h.Game.noticePnl.noticeTitleTxt.text);
            Assert.Same(h.Game.noticePnl.gameObject, h.Game.activePanels[0]);
            decline();
            h.Step(1.5f); // input waits a second after a popup has closed
            Assert.Null(h.Alert());
            Assert.Same(h.Game.pnlMain, h.Game.activePanels[0]);
            Assert.False(Application.quitRequested);
        }
        // Confirming the quit alert with OK is the only path in this test that sets quitRequested.
        h.Game.ExitGameConfirmation();
        h.Step(0.5f);
        Tap(h.Game.noticePnl.okBtn);
        Assert.True(Application.quitRequested);
    }
}
