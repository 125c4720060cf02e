using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue jobs: start, login and the title screen, through GameControl and the server stand-in.
public class LoginTests
{
    static string Counter(GameObject pnl) => pnl.transform.GetChild(1).GetComponent<Text>().text;

    [Fact]
    public void GuestLoginMakesAnAccountAndOpensTheMainMenuWithTheServersBalances()
    {
        using var h = new GameHarness();
        h.LoginGuest("Bob");
        var account = h.Server.Read(s => s.Accounts[GameControl.myUserData.id]);
        Assert.Equal("Bob", account.Name);
        h.TapToStart();
        h.Step(3);
        Assert.True(h.Game.pnlMain.activeInHierarchy);
        Assert.Equal(account.Gold.ToString(), Counter(h.Game.GoldPnl));
        Assert.Equal(account.Gem.ToString(), Counter(h.Game.greenCoinPnl));
    }
}
