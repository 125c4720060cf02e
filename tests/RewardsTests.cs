/*
 * Checks the menu's reward flows end to end: daily login, missions and their shop, mail,
 * achievements and news. Each test seeds a server account, either a fresh guest or a returning
 * account shaped by Returning, then acts only through the UI. It compares three views of the
 * result: the server account read through Server.Read, the client's GameControl.myUserData, and
 * the on-screen counters once their count-up ends. Where a reward could be claimed twice, the
 * second attempt is checked to change nothing.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Jobs: daily login, missions and the mission shop, mail, achievements and news.
public class RewardsTests
{
    /// <summary>
    /// Any transform under the game object named like the coin or crystal image is counted, so a
    /// nonzero result means a fly animation is running, whichever currency it carries.
    /// </summary>
    static int FlyingCoins(GameHarness h) => h.Game.GetComponentsInChildren<Transform>().Count(t => t.name == ResourceManager._current.coinImage.name || t.name == ResourceManager._current.crystalImage.name);

    static DailyCardControl Day(DailyloginControl daily, int i) => daily.container.transform.GetChild(i).GetComponent<DailyCardControl>();

    /// <summary>
    /// A card counts as greyed only when its header uses the very grayscale material the card
    /// holds.
    /// </summary>
    static bool Greyed(DailyCardControl card) => card.header.material == card.grayscaleMat;

    /// <summary>Logged in on day n of the calendar: the last login was yesterday, on day n-1.</summary>
    static GameHarness OnDay(int n) => Returning(a => { a.DailyDay = n - 1; a.DailyDate = DateTime.UtcNow.Date.AddDays(-1); });

    [Fact]
    public void DailyLoginOpensTheCalendarAndClaimsTodaysGoldOnceWithTheCoinFly()
    {
        using var h = new GameHarness();
        h.LoginGuest("Dee");
        // A new guest has never claimed, so the daily notification is on before the menu even
        // opens.
        Assert.True(h.Game.notifDailyLogin.activeSelf);
        h.TapToStart();
        h.StepUntil(() => h.Game.pnlDailyLogin.activeInHierarchy);
        var daily = h.Game.pnlDailyLogin.GetComponent<DailyloginControl>();
        var today = Day(daily, 0);
        Assert.True(daily.container.activeInHierarchy && today.dayCount.gameObject.activeInHierarchy);
        Assert.Equal("DAY 1", today.dayCount.text);
        Assert.True(today.todayImage.activeSelf && today.GetComponent<Button>().interactable);
        Assert.Equal("GOLD", today.itemName.text);
        Assert.Equal("100", today.itemAmount.text);
        // Only past or claimed days are greyed; the next day's card keeps its colour.
        Assert.False(Greyed(Day(daily, 1)));
        int gold = h.MyAccount().Gold;

        daily.CollectDailyLogin();
        h.Step(0.3f);
        Assert.True(FlyingCoins(h) > 0);
        Assert.True(Greyed(today));
        Assert.False(h.Game.notifDailyLogin.activeSelf);
        // The on-screen gold counts up only after the coins land, so the test waits for the text
        // instead of checking it at once.
        h.StepUntil(() => Counter(h.Game.GoldPnl) == (gold + 100).ToString());
        Assert.Equal(gold + 100, h.MyAccount().Gold);
        // A second collect on the same day must leave both the server gold and the client currency
        // at gold + 100.
        daily.CollectDailyLogin();
        h.Step(1.5f);
        Assert.Equal(gold + 100, h.MyAccount().Gold);
        Assert.Equal(gold + 100, GameControl.myUserData.currency);
    }

    [Fact]
    public void DailyFighterIsGivenFreeAndPastDaysAreGreyed()
    {
        // On day 2 the first card is the past day and the second is today's, which holds the Iwa
        // shard.
        using var h = OnDay(2);
        h.StepUntil(() => h.Game.pnlDailyLogin.activeInHierarchy);
        var daily = h.Game.pnlDailyLogin.GetComponent<DailyloginControl>();
        Assert.True(Greyed(Day(daily, 0)));
        Assert.False(Greyed(Day(daily, 1)));
        Assert.Equal("Iwa Shard", Day(daily, 1).itemName.text);
        int idx = RoboList.roboData.robos.FindIndex(r => r.code == "R002");
        // Gold and shards are captured before the claim so the test can show that the fighter
        // costs neither.
        int gold = GameControl.myUserData.currency, shards = GameControl.myUserData.robos[idx].shardCount;
        // an unlock refused before leaves no price to take
        h.Game.shopControl.ui.ShowBuyDialog(0, idx);
        Tap(h.Game.shopControl.ui.btnBuyDialogOk);
        h.StepUntil(() => h.Alert() != null);
        Tap(h.Game.noticePnl.okBtn);
        h.Step(1);

        daily.CollectDailyLogin();
        h.Step(2);
        // Collecting the daily fighter unlocks it outright: the shard count and the gold stay
        // exactly as captured, even after the refused unlock earlier.
        Assert.True(GameControl.myUserData.robos[idx].isUnlocked);
        Assert.Equal(shards, GameControl.myUserData.robos[idx].shardCount);
        Assert.Equal(gold, GameControl.myUserData.currency);
    }

    [Fact]
    public void DailyChestOpensWithTheServersDrops()
    {
        using var h = OnDay(7);
        h.StepUntil(() => h.Game.pnlDailyLogin.activeInHierarchy);
        var daily = h.Game.pnlDailyLogin.GetComponent<DailyloginControl>();
        Assert.Equal("Silver Box", Day(daily, 6).itemName.text);
        daily.CollectDailyLogin();
        // Day 7's Silver Box opens with the drops the server sends, shown in the three-card chest
        // animation, and the loading overlay must already be gone when it appears.
        h.StepUntil(() => h.Game.shopControl.ui.Get3ItemAnim.activeInHierarchy);
        Assert.False(h.Game.loadingOverlay.activeSelf);
    }

    [Fact]
    public void MissionsShowProgressAndAClaimableOneGivesACrystalAndTheMissionShopSellsForCrystals()
    {
        using var h = Returning(a =>
        {
            a.Crystal = 2;
            // The reset time is in milliseconds: 3600 * 1000 is one hour, so after the opening
            // steps the timer reads 00:59 plus some seconds.
            a.MissionsReset = 3600 * 1000;
            a.Missions.Clear();
            // Status 1 makes a mission claimable, 0 leaves it in progress and 2 marks it
            // collected, as the claim buttons and the collected image below show; mission 2 at
            // progress 3 reads 3/5.
            foreach (var (id, progress, status) in new[] { (1, 2, 1), (2, 3, 0), (3, 500, 2), (4, 0, 0) })
                a.Missions.Add(new GameServer.Account.MissionSlot { MissionId = id, Progress = progress, Status = status });
        });
        var missions = h.Game.missionControl;
        missions.OpenMission();
        h.Step(0.5f);
        var cards = missions.missionCards;
        Assert.Equal(new[] { "Warm Up", "Hunter", "High Score", "Treasure Seeker" }, cards.Select(c => c.txtTitle.text));
        Assert.True(missions.missionListPnl.activeInHierarchy && cards[0].txtTitle.gameObject.activeInHierarchy);
        Assert.Equal("3/5", cards[1].txtProgresses[0].text);
        Assert.Equal((true, false, false), (cards[0].btnClaim.activeSelf, cards[1].btnClaim.activeSelf, cards[2].btnClaim.activeSelf));
        Assert.True(cards[2].imgCollected.activeSelf);
        Assert.StartsWith("00:59:", missions.txtReset.text);

        Tap(cards[0].btnClaim);
        h.StepUntil(() => FlyingCoins(h) > 0); // the crystal flies once the server's answer is in
        h.StepUntil(() => Counter(h.Game.missionCrystalPnl) == "3");
        Assert.True(cards[0].imgCollected.activeSelf);
        // Claiming moves the server slot to status 2 and raises the crystals from 2 to 3.
        Assert.Equal((2, 3), h.Server.Read(s => (h.MyAccount().Missions[0].Status, h.MyAccount().Crystal)));
        // A repeated tap on the claim button must not pay twice, so the server still holds 3
        // crystals afterwards.
        Tap(cards[0].btnClaim);
        h.Step(1);
        Assert.Equal(3, h.Server.Read(s => h.MyAccount().Crystal));

        missions.OpenMissionShop();
        h.Step(0.5f);
        // Shop card 1 is the Fox shard priced at 2 crystals. Card 2 is hidden, so only the offers
        // that exist are shown.
        var card = missions.missionShopCards[1].GetComponent<ShopCard>();
        Assert.Equal("Fox Shard", card.txtName.text);
        Assert.True(card.txtName.gameObject.activeInHierarchy);
        Assert.Equal("2", card.txtPrice.text);
        Assert.False(missions.missionShopCards[2].activeSelf);
        Tap(card.btnBuy);
        // Buying spends 2 of the 3 crystals and adds the shards to pet P001, which brings its
        // shard count to 2.
        h.StepUntil(() => GameControl.myUserData.crystal == 1);
        Assert.Equal(1, h.Server.Read(s => h.MyAccount().Crystal));
        Assert.Equal(2, GameControl.myUserData.pets.Find(p => p.code == "P001").shardCount);
        // Escape goes back from the shop to the missions, then closes the panel
        Input.PressKey(KeyCode.Escape);
        h.Step(1);
        Assert.True(missions.missionListPnl.activeSelf && missions.missionShopButton.activeSelf);
        Assert.False(missions.missionShopPnl.activeSelf);
        Assert.Same(missions.pnlMission, h.Game.activePanels[0]);
        Input.PressKey(KeyCode.Escape);
        h.Step(1);
        Assert.False(missions.pnlMission.activeSelf);
    }

    [Fact]
    public void MailListsTheWelcomeGiftWithItsExpiryReadsItAndClaimsItsRewards()
    {
        using var h = new GameHarness();
        h.LoginGuest("Moe");
        var mail = MailControl._current;
        Assert.True(mail.notifMail.activeSelf);
        // The mail list reference is kept so that a later fetch is detected by the list being
        // replaced, not by its content.
        var before = mail.mails;
        // Waiting a little over a second before tapping start again lets the menu fetch the mail
        // anew. The time of that fetch is the base for the expiry check.
        h.Step(1.1f);
        h.Game.TitleScreenTapToStart(); // entering the menu fetches the mail again
        h.StepUntil(() => mail.mails != before);
        float fetched = Time.unscaledTime;
        h.Step(2);
        var account = h.MyAccount();
        int gold = account.Gold, gem = account.Gem;

        mail.OpenMail();
        h.Step(0.2f);
        Assert.Equal("Welcome", mail.mailObjects[0].transform.GetChild(0).GetComponent<Text>().text);
        Assert.True(mail.mailObjects[0].activeInHierarchy && mail.txtMessage.gameObject.activeInHierarchy);
        Assert.Equal("Welcome", mail.txtTitle.text);
        Assert.Equal("Welcome Moe! A gift to start with.", mail.txtMessage.text);
        // The expiry text is split on commas and the leading number of each part is taken, giving
        // days, hours, minutes and seconds; for example 6, 23, 59, 58 sums to 604798 seconds.
        int[] left = mail.txtExpired.text.Split(',').Select(p => int.Parse(p.Trim().Split(' ')[0])).ToArray();
        // The welcome mail lasts 7 days from the fetch. The window allows 2.5 seconds early, for
        // rounding and for the delay before the fetch was noticed, and half a second late.
        float expected = 7 * 86400 - (Time.unscaledTime - fetched);
        Assert.InRange(left[0] * 86400 + left[1] * 3600 + left[2] * 60 + left[3], expected - 2.5f, expected + 0.5f);
        // Opening the mail marks it read: the notification goes off and the server mail moves to
        // status 1.
        Assert.False(mail.notifMail.activeSelf);
        h.StepUntil(() => h.Server.Read(s => account.Mails[0].Status) == 1);

        Assert.True(mail.btnClaim.interactable);
        Tap(mail.btnClaim);
        // The claim button turns off once the reward is in. The reward is 100 gold, 5 gems and
        // avatar AV002, which the server stores as avatar 1 with the mail at status 2.
        h.StepUntil(() => !mail.btnClaim.interactable);
        Assert.Equal(gold + 100, GameControl.myUserData.currency);
        Assert.Equal(gem + 5, GameControl.myUserData.gem);
        Assert.True(GameControl.myUserData.avatars.Find(a => a.code == "AV002").isUnlocked);
        Assert.Equal((gold + 100, gem + 5, 2), h.Server.Read(s => (account.Gold, account.Gem, account.Mails[0].Status)));
        Assert.Contains(1, account.Avatars);
    }

    [Fact]
    public void AchievementsShowProgressAndACompletedOnePaysItsGoldWithTheCoinFly()
    {
        using var h = Returning(a =>
        {
            // Achievement 0 is completed but not collected, and achievement 2 has partial
            // progress; every other achievement stays as the account sets it.
            a.Achievements[0] = new GameServer.Account.Progress { Value = 10, Completed = true };
            a.Achievements[2] = new GameServer.Account.Progress { Value = 20 };
        });
        Assert.True(h.Game.notifAchievement.activeSelf);
        h.Game.OpenAchievement();
        h.Step(0.5f);
        var list = h.Game.pnlAchievement.GetComponent<AchievementControl>();
        var cards = list.container.GetComponentsInChildren<AchievementCardControl>();
        // All 25 achievements get a card, whatever their progress.
        Assert.Equal(25, cards.Length);
        var rookie = cards.Single(c => c.achievementTitle.text == "Rookie");
        var hunter = cards.Single(c => c.achievementTitle.text == "Hunter");
        Assert.Equal(0, rookie.transform.GetSiblingIndex());
        Assert.Equal(("COMPLETE", true), (rookie.progressValue.text, rookie.claimButton.activeSelf));
        // Hunter's fill is its progress over the goal, 20 / 50 = 0.4, and it has no claim button
        // because it is unfinished.
        Assert.Equal(("20/50", false, 0.4f), (hunter.progressValue.text, hunter.claimButton.activeSelf, hunter.progressFill.fillAmount));
        // The second star slot is shown, with the first star lit and the second not.
        Assert.Equal((true, true, false), (hunter.starContainer.transform.GetChild(1).gameObject.activeSelf, hunter.starContainer.transform.GetChild(0).GetChild(0).gameObject.activeSelf, hunter.starContainer.transform.GetChild(1).GetChild(0).gameObject.activeSelf));
        int gold = GameControl.myUserData.currency;

        Tap(rookie.claimButton);
        h.StepUntil(() => FlyingCoins(h) > 0);
        // Rookie pays 50 gold. The test waits for the counted-up text, then checks the server gold
        // and that the achievement is marked collected.
        h.StepUntil(() => Counter(h.Game.GoldPnl) == (gold + 50).ToString());
        Assert.Equal(gold + 50, h.Server.Read(s => h.MyAccount().Gold));
        Assert.True(h.Server.Read(s => h.MyAccount().Achievements[0].Collected));
        Assert.False(rookie.claimButton.activeSelf);
        // With the only completed achievement collected, the notification turns off.
        Assert.False(h.Game.notifAchievement.activeSelf);
    }

    [Fact]
    public void CollectingAnAchievementTheServerRefusesShowsItsAlert()
    {
        using var h = Returning(a => a.Achievements[4] = new GameServer.Account.Progress { Value = 10, Completed = true });
        // Marking it collected on the server after the client has loaded leaves the client showing
        // a claim button that the server will refuse.
        h.Server.Read(s => h.MyAccount().Achievements[4].Collected = true); // collected meanwhile on another device
        h.Game.OpenAchievement();
        h.Step(0.5f);
        var champion = h.Game.pnlAchievement.GetComponent<AchievementControl>().container.GetComponentsInChildren<AchievementCardControl>().Single(c => c.achievementTitle.text == "Champion");
        int gold = GameControl.myUserData.currency;
        Tap(champion.claimButton);
        h.StepUntil(() => h.Game.noticePnl.gameObject.activeInHierarchy);
        Assert.Equal("Collect Achievement", h.Game.noticePnl.noticeTitleTxt.text);
        // A refused claim shows the alert under that title and pays nothing.
        Assert.Equal(gold, GameControl.myUserData.currency);
    }

    [Fact]
    public void NewsLoadsItsImagesFromTheServerPagesThroughThemAndOpensTheirLinks()
    {
        using var h = new GameHarness();
        h.LoginGuest("Nia");
        h.TapToStart();
        var news = h.Game.newsControl;
        h.StepUntil(() => news.pnlNews.activeInHierarchy);
        Assert.Equal(2, news.news.Count);
        // The news images come from the server; the first page's image is a 1 by 1 texture.
        Assert.Equal((1, 1), (news.newsImage.sprite.texture.width, news.newsImage.sprite.texture.height));
        // The button reads NEXT while more pages follow and CLOSE on the last page.
        Assert.Equal("NEXT", news.closeButton.transform.GetChild(0).GetComponent<Text>().text);
        // Opened links are written to the console, so the console is redirected to a buffer and
        // restored in finally even if a tap throws, which keeps later output intact.
        var console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            // Each tap on the news button opens the link of the page shown. Closing the first page
            // moves to the second instead of closing the panel.
            Tap(news.newsButton);
            news.ClosePnlNews();
            Assert.Same(news.news[1].img, news.newsImage.sprite);
            Assert.Equal("CLOSE", news.closeButton.transform.GetChild(0).GetComponent<Text>().text);
            Tap(news.newsButton);
        }
        finally
        {
            Console.SetOut(console);
        }
        // Carriage returns are stripped so the comparison holds whatever newline the platform
        // writes.
        Assert.Equal("OpenURL: https://example.com/news/season\nOpenURL: https://example.com/news/event\n", printed.ToString().Replace("\r", ""));
        // Escape on the last page closes the panel and removes it from the panel stack.
        Input.PressKey(KeyCode.Escape);
        h.Step(0.5f);
        Assert.DoesNotContain(news.pnlNews, h.Game.activePanels);
        Assert.False(news.pnlNews.activeInHierarchy);
    }
}
