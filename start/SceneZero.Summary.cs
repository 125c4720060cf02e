// Scene data of the match summary: its pages' parts, the scoreboard rows, the bonus labels, the rank stars and the
// button back to the menu (see SceneZero.cs).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneZero
{
    // the parts of the match summary that start hidden (see SceneZero.cs)
    static readonly string[] summaryHidden =
    {
        "MatchSummaryControl.pnlSummary", "MatchSummaryControl.pnlScore", "MatchSummaryControl.pnlSoloView",
        "MatchSummaryControl.pnlTeamView", "MatchSummaryControl.MvpHeader", "MatchSummaryControl.watchAds",
        "UserSummary.addFriendBtn", "UserSummary.petIcon", "UserSummary.viewBtn"
    };

    static partial void SummaryData(GameControl game)
    {
        var summary = game.matchSummaryControl;
        var battle = (BattleController)SceneRules.SceneInstance(typeof(BattleController));
        // three fighters a team
        foreach (var rows in new[] { summary.teamSummaryParent, summary.opponentSummaryParent })
        {
            rows.SetParent(summary.pnlScore.transform, false);
            for (int i = 0; i < 3; i++)
                RankStars(rows.GetChild(i).GetComponent<UserSummary>().rankBadge);
        }
        // the team view's three pedestals with their names (the MVP header goes under the MVP's name)
        summary.playersName = Parts<Text>(summary.pnlTeamView.transform, "PlayerName", 3);
        summary.teamPadestal = Parts<Transform>(summary.pnlTeamView.transform, "Pedestal", 3);
        // the win and MVP bonus labels, with the gold the server gives for them
        summary.BonusTxt = Parts<Text>(summary.pnlSoloView.transform, "Bonus", 2).ToList();
        summary.BonusTxt[0].text = "WIN BONUS +50";
        summary.BonusTxt[1].text = "MVP BONUS +30";
        summary.rankBadge.Stars = Parts<RankStar>(summary.rankBadge, "Star", 7).Select(s => s.gameObject).ToArray();
        // the scoreboard's home button
        var home = Parts<Button>(summary.pnlScore.transform, "Home", 1)[0];
        home.onClick.AddListener(summary.ClearPadestal);
        home.onClick.AddListener(() => battle.ExitGame(true));
        home.onClick.AddListener(() => summary.pnlSummary.SetActive(false));
    }
}
