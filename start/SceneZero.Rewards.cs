// Scene data of the daily login, missions, mail, achievements and news (see SceneZero.cs).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneZero
{
    // the parts of the daily login, missions, mail, achievements and news that start hidden (see SceneZero.cs)
    static readonly string[] rewardsHidden =
    {
        "GameControl.pnlDailyLogin", "GameControl.notifDailyLogin", "GameControl.pnlAchievement",
        "GameControl.notifAchievement", "DailyCardControl.itemCenter", "DailyCardControl.itemName",
        "DailyCardControl.itemWithNum", "DailyCardControl.shardFrame", "DailyCardControl.todayImage",
        "MissionControl.pnlMission", "MissionControl.missionShopButton", "MissionControl.missionShopPnl",
        "MissionCard.btnClaim", "MissionCard.imgCollected", "MissionCard.imgPrize", "MailControl.pnlMail",
        "MailControl.pnlDetail", "MailControl.btnClaim", "MailControl.notifMail", "MailControl.mailListTemplate",
        "MailControl.rewardTemplate", "AchievementControl.cardTemplate", "AchievementCardControl.claimButton",
        "NewsControl.pnlNews"
    };

    static partial void RewardsData(GameControl game)
    {
        // the coin fly's timings
        var coins = game.GetComponent<AchievementCollectCoinScript>();
        coins.moveTime = 0.5f;
        coins.totalSpawnTime = 0.5f;
        coins.stretchScaleTime = 0.2f;
        // the popups; the mission panel's list, shop and shop button close in turn
        var mail = (MailControl)SceneRules.SceneInstance(typeof(MailControl));
        Popup(game.newsControl.pnlNews, game.newsControl.ClosePnlNews);
        Popup(game.pnlDailyLogin, game.CloseDailyLogin);
        Popup(game.pnlAchievement, game.CloseAchievement);
        Popup(game.missionControl.pnlMission, game.missionControl.CloseMission);
        Popup(mail.pnlMail, mail.CloseMail);
        foreach (var part in new[] { game.missionControl.missionListPnl, game.missionControl.missionShopPnl, game.missionControl.missionShopButton })
            FadeOut(part);
        // the badges: the mail's wiggles, the achievements' and the daily login's blink
        Badge(mail.notifMail, NotificationType.wiggle);
        Badge(game.notifAchievement, NotificationType.blink);
        Badge(game.notifDailyLogin, NotificationType.blink);
        // the mission panel's four mission cards and its shop's cards
        game.missionControl.missionCards = Parts<MissionCard>(game.missionControl, "MissionCard", 4);
        foreach (var card in game.missionControl.missionCards)
            card.txtProgresses = Parts<Text>(card, "Progress", 1);
        game.missionControl.missionShopCards = Parts<ShopCard>(game.missionControl, "MissionShopCard", 4).Select(c => c.gameObject).ToList();
    }
}
