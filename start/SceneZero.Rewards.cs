// Scene data of the daily login, missions, mail, achievements and news (see SceneZero.cs).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneZero
{
    static partial void RewardsData(GameControl game)
    {
        // the coin fly's timings
        var coins = game.GetComponent<AchievementCollectCoinScript>();
        coins.moveTime = 0.5f;
        coins.totalSpawnTime = 0.5f;
        coins.stretchScaleTime = 0.2f;
        // the news and mission controls sit on live objects; their popups are their panels
        game.newsControl.gameObject.SetActive(true);
        game.missionControl.gameObject.SetActive(true);
        // the popups' back actions (Escape, CloseToMain)
        var mail = (MailControl)SceneRules.SceneInstance(typeof(MailControl));
        game.newsControl.pnlNews.GetComponent<BackOperation>().actions.AddListener(game.newsControl.ClosePnlNews);
        game.pnlDailyLogin.GetComponent<BackOperation>().actions.AddListener(game.CloseDailyLogin);
        game.pnlAchievement.GetComponent<BackOperation>().actions.AddListener(game.CloseAchievement);
        game.missionControl.pnlMission.GetComponent<BackOperation>().actions.AddListener(game.missionControl.CloseMission);
        mail.pnlMail.GetComponent<BackOperation>().actions.AddListener(mail.CloseMail);
        // the achievement list's content
        game.pnlAchievement.GetComponent<AchievementControl>().container.SetActive(true);
        // the mission panel's four mission cards and its shop's cards
        game.missionControl.missionCards = Parts<MissionCard>(game.missionControl, "MissionCard", 4);
        foreach (var card in game.missionControl.missionCards)
            card.txtProgresses = Parts<Text>(card, "Progress", 1);
        game.missionControl.missionShopCards = Parts<ShopCard>(game.missionControl, "MissionShopCard", 4).Select(c => c.gameObject).ToList();
    }
}
