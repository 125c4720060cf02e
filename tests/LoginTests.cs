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
        Assert.Equal(account.Gold.ToString(), Counter(h.Game.GoldPnl));
        Assert.Equal(account.Gem.ToString(), Counter(h.Game.greenCoinPnl));
        Assert.Equal(account.Crystal.ToString(), Counter(h.Game.missionCrystalPnl));
    }

    [Fact]
    public void SecondStartLogsInWithTheSavedIdWithoutAskingAName()
    {
        var server = GameHarness.StartServer();
        string data;
        using (var first = new GameHarness(server))
        {
            first.LoginGuest("Ann");
            data = first.DataDir;
        }
        using (var h = new GameHarness(server, data))
        {
            h.StepUntil(() => GameControl.isLoggedIn);
            Assert.True(h.Game.txtTapToStart.activeInHierarchy);
            Assert.False(h.Game.loginBtns.activeInHierarchy);
            Assert.Equal("Ann", GameControl.myUserData.username);
        }
        server.Stop();
    }

    [Fact]
    public void NameCheckRefusesEmptyTakenAndForbiddenNames()
    {
        using var h = new GameHarness();
        h.Server.Read(s => s.Accounts["9"] = new GameServer.Account { Id = "9", Name = "Taken" });
        h.StepUntil(() => GameClient.isConnected && h.Game.loginBtns.activeInHierarchy);
        h.Game.LoginGuest();
        h.Step(0.5f);
        Tap(h.Game.noticePnl.okBtn);
        h.Step(1.5f);
        foreach (var (name, alert) in new[] { ("", "USERNAME CANNOT BE EMPTY!"), ("Taken", "TRY DIFFERENT USERNAME!"), ("theadmin", "USERNAME CONTAINS FORBIDDEN WORD!") })
        {
            h.Game.usernamePnl.textInput.text = name;
            Tap(h.Game.usernamePnl.okBtn);
            h.StepUntil(() => h.Alert() == alert);
            Tap(h.Game.noticePnl.okBtn);
            h.Step(0.5f);
        }
        Assert.False(GameControl.isLoggedIn);
    }

    [Fact]
    public void GooglePlayLoginSignsInTheDeviceAccountOrSaysItCannot()
    {
        using (var h = new GameHarness())
        {
            h.StepUntil(() => GameClient.isConnected);
            h.Game.LoginGooglePlay();
            h.StepUntil(() => h.Alert() == "CANNOT LOGIN TO GOOGLE PLAY");
        }
        using (var h = new GameHarness())
        {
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
        using (var h = new GameHarness(configure: s => s.Version = "2.0"))
        {
            h.LoginGuestUntilKicked("Dan");
            h.StepUntil(() => h.Alert() == "NEW VERSION IS AVAILABLE!");
        }
        using (var h = new GameHarness(configure: s => s.Maintenance = true))
        {
            h.LoginGuestUntilKicked("Eve");
            h.StepUntil(() => h.Game.noticePnl.gameObject.activeInHierarchy && h.Game.noticePnl.noticeTxt.text.Contains("under maintenance"));
            var before = h.Game;
            Tap(h.Game.noticePnl.okBtn);
            h.StepUntil(() => h.Game != before && h.Game.loginBtns.activeInHierarchy); // scene 0 again
        }
        using (var h = new GameHarness())
        {
            h.LoginGuest("Fay");
            h.TapToStart();
            h.Server.Push(GameControl.myUserData.id, "gameEnded", "");
            h.StepUntil(() => h.Alert() == "GAME HAS ENDED");
            h.Server.Push(GameControl.myUserData.id, "forcekick", "");
            h.StepUntil(() => h.Alert() == "UH OH! SOMETHING WENT WRONG");
        }
    }

    [Fact]
    public void PanelStackAndEscapeRunTheFrontPanelsBackAction()
    {
        using var h = new GameHarness();
        h.LoginGuest("Gus");
        h.TapToStart();
        bool back = false;
        h.Game.pnlIdInput.GetComponent<BackOperation>().actions.AddListener(() => back = true);
        var front = h.Game.activePanels[0];
        h.Game.OpenPanel(h.Game.pnlIdInput);
        Assert.Same(h.Game.pnlIdInput, h.Game.activePanels[0]);
        h.Step(0.5f);
        Input.PressKey(KeyCode.Escape);
        h.Step(0.1f);
        Assert.True(back);
        h.Game.ClosePanel(h.Game.pnlIdInput);
        Assert.Same(front, h.Game.activePanels[0]);
        h.Game.ExitGameConfirmation();
        h.Step(0.5f);
        Tap(h.Game.noticePnl.okBtn);
        Assert.True(Application.quitRequested);
    }
}
