/*
 * Plays short server-driven matches for a guest and checks the screens that follow: result and
 * scores, the team board with the MVP, bonuses and the ad reward, rank stars with their
 * animations, experience, achievements, and the return home. Play logs in unless told not to, sets
 * a two-second match, starts it and lets the caller script strikes, then steps until the summary
 * shows plus one more second. S is read from the current game on each access. The pages are
 * advanced in order: team view, then solo view, then score.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Jobs: the match summary (result, scoreboard, MVP, pages), rank stars, experience, the doubled reward and the
// match's achievements, through MatchSummaryControl, UserSummary, SummaryRank, RankBadgeControl, AdManager and the
// server stand-in's match end.
public class SummaryTests
{
    static MatchSummaryControl S => GameControl._current.matchSummaryControl;

    /// <summary>Login, tap to start, a short match for the player with what happens in it, until the summary shows.</summary>
    static Server.Match Play(GameHarness h, Action<Server.Match> fight, bool login = true)
    {
        // Passing login false lets a second match follow the first in the same session.
        if (login)
        {
            h.LoginGuest("Kai");
            h.TapToStart();
        }
        h.Server.MatchSeconds = 2;
        var match = h.StartMatch();
        fight(match);
        h.StepUntil(() => S.pnlSummary.activeInHierarchy);
        h.Step(1);
        return match;
    }

    /// <summary>
    /// One strike of 100000, which these tests count as a kill of the target.
    /// </summary>
    static void Kill(GameHarness h, Server.Match m, string by, string target) => h.Server.Strike(m, by, target, 100000);

    [Fact]
    public void AWonMatchShowsTheResultScoreboardAndMvpThenPagesToTheBonusesAndTheBoard()
    {
        using var h = new GameHarness();
        // p1 is the player and p2 an enemy, so one kill gives a 1–0 win with the player as MVP.
        Play(h, m => Kill(h, m, "p1", "p2"));
        Assert.Equal("WIN", S.winLoseTxt.text);
        Assert.True(S.winLoseTxt.gameObject.activeInHierarchy);
        Assert.Equal("1", S.teamScoreTxt.text);
        Assert.Equal("0", S.opponentScoreTxt.text);
        Assert.True(S.pnlTeamView.activeSelf);
        Assert.False(S.pnlSoloView.activeSelf);
        // the team on the pedestals with their names, the MVP header over the player's
        Assert.Equal(new[] { "Kai", "Ninja 3", "Ninja 5" }, S.playersName.Select(t => t.text));
        Assert.Same(BattleController._current.myRobo.transform.parent, S.teamPadestal[0]);
        Assert.All(S.playersName, t => Assert.True(t.gameObject.activeInHierarchy));
        Assert.True(BattleController._current.myRobo.gameObject.activeInHierarchy);
        Assert.True(S.MvpHeader.activeInHierarchy);
        // The MVP header is parented under the first name, which is the player's.
        Assert.Same(S.playersName[0].transform, S.MvpHeader.transform.parent);
        // the board: the player's row and the fallen enemy's
        var mine = S.teamSummary[0];
        // One kill scores 100. The player's own row hides the add-friend button, while an enemy
        // row shows it.
        Assert.Equal(new[] { "Kai", "100", "1", "0", "0" }, new[] { mine.username, mine.score, mine.kill, mine.dead, mine.assist }.Select(t => t.text));
        Assert.False(mine.addFriendBtn.gameObject.activeSelf);
        var enemy = S.opponentSummary[0];
        Assert.Equal(new[] { "Ninja 2", "0", "1" }, new[] { enemy.username, enemy.kill, enemy.dead }.Select(t => t.text));
        Assert.True(enemy.addFriendBtn.gameObject.activeSelf);
        Assert.Equal("Bronze 1", enemy.rankBadge.txtTitle.text);

        // The solo view moves the player's robot onto the solo pedestal and shows both bonus
        // labels and the ad offer.
        S.TeamViewNext();
        Assert.True(S.pnlSoloView.activeSelf);
        Assert.True(S.BonusTxt[0].gameObject.activeSelf);
        Assert.True(S.BonusTxt[1].gameObject.activeSelf);
        Assert.True(S.watchAds.activeSelf);
        Assert.Same(S.soloPadestal, BattleController._current.myRobo.transform.parent);
        S.SoloViewNext();
        Assert.False(S.pnlSoloView.activeSelf);
        Assert.True(S.pnlScore.activeSelf);
    }

    static void Home(GameHarness h)
    {
        // The Home0 button is searched among inactive children too and its click is invoked
        // directly.
        S.pnlScore.transform.GetComponentsInChildren<Button>(true).First(b => b.name == "Home0").onClick.Invoke();
        h.StepUntil(() => h.Game.pnlMain.activeInHierarchy);
        h.Step(0.5f);
    }

    static Animator Star(int i) => S.rankBadge.Stars[i].GetComponent<Animator>();

    [Fact]
    public void AStarWonAcrossATierIsAnimatedOnTheRankWithTheExperienceAndKeptForTheNextLogin()
    {
        var server = GameHarness.StartServer();
        try
        {
            string dir;
            using (var h = new GameHarness(server))
            {
                dir = h.DataDir;
                // From 3 stars the win brings a fourth. The badge first shows the old rank, Bronze
                // 1 with three stars, then after 5 s Silver 3 with tier 1 and star 1.
                Play(h, m => { h.Server.Read(s => h.MyAccount().Stars = 3); Kill(h, m, "p1", "p2"); });
                h.StepUntil(() => GameControl.myUserData.rank.GetTotalStar() == 4);
                S.TeamViewNext();
                // the old rank first: Bronze 1, its three stars lit
                Assert.Equal("Bronze 1", S.rankBadge.txtTitle.text);
                Assert.Equal(3, S.rankBadge.Stars.Count(st => st.activeSelf));
                Assert.True(Star(2).GetBool("starUnlocked"));
                Assert.Equal(new[] { "Lvl. 1", "40 EXP" }, new[] { S.LevelTxt.text, S.ExpTxt.text });
                // A fill of 0.4 matches the 40 EXP shown at level 1.
                Assert.Equal(0.4f, S.LevelFillBarImg.fillAmount, 3);
                // then the star won: up to Silver 3 with its first star
                h.Step(5);
                Assert.Equal("Silver 3", S.rankBadge.txtTitle.text);
                Assert.Same(ResourceManager._current.rankTierIcons[1], S.rankBadge.currentRankIcon.sprite);
                Assert.True(S.rankBadge.rankBadgeAnim.GetBool("RankUp"));
                Assert.True(Star(0).GetBool("gainStar"));
                Assert.Equal(new[] { 1, 1, 4 }, new[] { GameControl.myUserData.rank.currentTier, GameControl.myUserData.rank.currentStar, GameControl.myUserData.rank.GetTotalStar() });
            }
            // A new harness on the same data directory logs back in and reads the stars,
            // experience and play count the server kept.
            using (var h = new GameHarness(server, dir))
            {
                h.StepUntil(() => GameControl.isLoggedIn);
                Assert.Equal(4, GameControl.myUserData.rank.GetTotalStar());
                Assert.Equal(40, GameControl.myUserData.experience);
                Assert.Equal(1, GameControl.myUserData.playCount);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void WatchingTheAdDoublesTheBonusLabelsAndBringsTheMatchGoldAgain()
    {
        using var h = new GameHarness();
        Play(h, m => Kill(h, m, "p1", "p2"));
        // 1 for the kill, 50 for the win, 30 as MVP
        h.StepUntil(() => GameControl.myUserData.currency == 581);
        S.TeamViewNext();
        S.WatchAds();
        h.StepUntil(() => GameControl.myUserData.currency == 662);
        Assert.Equal(new[] { "WIN BONUS +50 +50", "MVP BONUS +30 +30" }, S.BonusTxt.Select(t => t.text));
        Assert.False(S.watchAds.activeSelf);
        Assert.Equal(662, h.Server.Read(s => h.MyAccount().Gold));
        // The gold counter animates, so it is read two seconds later.
        h.Step(2);
        Assert.Equal("662", Counter(h.Game.GoldPnl));
    }

    [Fact]
    public void TheMatchsKillsAndDeathsMoveTheAchievements()
    {
        using var h = new GameHarness();
        Play(h, m =>
        {
            Kill(h, m, "p1", "p2");
            Kill(h, m, "p1", "p4");
            Kill(h, m, "p6", "p1");
        });
        var mine = GameControl.myUserData.achievements;
        // With two kills and one death, achievement 2 reaches 2, achievements 0 and 7 reach 1, and
        // achievement 1 stays at 0.
        Assert.Equal(new[] { 1, 0, 2, 1 }, new[] { mine[0].progress, mine[1].progress, mine[2].progress, mine[7].progress });
    }

    [Fact]
    public void HomeLeavesTheSummaryForTheMenuWithTheCountersAndMissionsRefreshed()
    {
        using var h = new GameHarness();
        // Mission 0 is changed on the server during the match; after going home the list is
        // fetched again, four missions with the first at status 1.
        Play(h, m => { h.Server.Read(s => h.MyAccount().Missions[0].MissionId = 7); Kill(h, m, "p1", "p2"); });
        S.TeamViewNext();
        S.SoloViewNext();
        Home(h);
        Assert.False(S.pnlSummary.activeInHierarchy);
        Assert.False(BattleController._current.canvasBattle.activeSelf);
        Assert.Empty(BattleController._current.players);
        Assert.Equal("581", Counter(h.Game.GoldPnl));
        h.StepUntil(() => GameControl.myUserData.missions.Count == 4 && GameControl.myUserData.missions[0].status == 1);
        Assert.Equal(0, h.Server.Read(s => h.MyAccount().Status));
    }

    [Fact]
    public void ALostMatchAfterAnMvpOneTakesAStarDownATierWithoutTheMvpBonusAndTheAdGivesNothing()
    {
        using var h = new GameHarness();
        // The first match wins with MVP and reaches 4 stars. The second loses, hides the MVP
        // header, and drops back to 3, shown as Silver 3 stepping down to Bronze 1.
        Play(h, m => { h.Server.Read(s => h.MyAccount().Stars = 3); Kill(h, m, "p1", "p2"); });
        S.TeamViewNext();
        Assert.True(S.BonusTxt[1].gameObject.activeSelf);
        S.SoloViewNext();
        Home(h);
        Play(h, m => Kill(h, m, "p2", "p1"), login: false);
        Assert.Equal("LOSE", S.winLoseTxt.text);
        Assert.False(S.MvpHeader.activeSelf);
        h.StepUntil(() => GameControl.myUserData.rank.GetTotalStar() == 3);
        S.TeamViewNext();
        Assert.False(S.BonusTxt[0].gameObject.activeSelf);
        Assert.False(S.BonusTxt[1].gameObject.activeSelf);
        Assert.Equal("Silver 3", S.rankBadge.txtTitle.text);
        h.Step(5);
        Assert.Equal("Bronze 1", S.rankBadge.txtTitle.text);
        Assert.True(Star(0).GetBool("loseStar"));
        Assert.True(S.rankBadge.rankBadgeAnim.GetBool("RankDown"));
        Assert.Equal(3, h.Server.Read(s => h.MyAccount().Stars));
        // no gold in this match: the ad doubles nothing
        int gold = GameControl.myUserData.currency;
        S.WatchAds();
        h.Step(1);
        Assert.Equal(gold, GameControl.myUserData.currency);
        Assert.Equal("WIN BONUS +50", S.BonusTxt[0].text);
        Assert.True(S.watchAds.activeSelf);
    }

    [Fact]
    public void AMatchWithoutKillsIsADrawThatKeepsTheStars()
    {
        using var h = new GameHarness();
        // No kills gives a draw. The 7 stars stay on both client and server, and the badge shows
        // Silver 2.
        Play(h, m => h.Server.Read(s => h.MyAccount().Stars = 7));
        Assert.Equal("DRAW", S.winLoseTxt.text);
        S.TeamViewNext();
        Assert.False(S.BonusTxt[0].gameObject.activeSelf);
        h.Step(2);
        Assert.Equal(7, GameControl.myUserData.rank.GetTotalStar());
        Assert.Equal("Silver 2", S.rankBadge.txtTitle.text);
        Assert.Equal(7, h.Server.Read(s => h.MyAccount().Stars));
    }

    [Fact]
    public void OnTheSecondTeamThePlayerSeesTheirOwnTeamsScoreAndRows()
    {
        using var h = new GameHarness();
        h.Server.MatchSeconds = 2;
        h.LoginGuest("Kai");
        h.TapToStart();
        h.ClosePopups();
        // This player lands on team 1 and kills p1, the other side. The summary still puts the
        // player's own team score and rows first.
        using var bea = h.MatchAfter("Bea");
        var match = h.Server.MatchOf(GameControl.myUserData.id);
        Assert.Equal(1, BattleController._current.myRobo.teamIdx);
        Kill(h, match, BattleController._current.myId, "p1");
        h.StepUntil(() => S.pnlSummary.activeInHierarchy);
        Assert.Equal("WIN", S.winLoseTxt.text);
        Assert.Equal(new[] { "1", "0" }, new[] { S.teamScoreTxt.text, S.opponentScoreTxt.text });
        Assert.Equal("Kai", S.teamSummary[0].username.text);
        Assert.Equal("Bea", S.opponentSummary[0].username.text);
        Assert.Equal("Kai", S.playersName[0].text);
    }
}
