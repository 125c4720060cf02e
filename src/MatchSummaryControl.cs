/*
 * Shows the end-of-match screens in turn: Init scores the teams, fills scoreboard rows, poses the
 * player's teammates on pedestals and opens the team view; TeamViewNext moves the player's own
 * robot to the solo pedestal and shows level, experience, bonuses and the rank badge; SoloViewNext
 * switches to the scoreboard. Rows are gathered once in Start, so Start must run before Init.
 * isWin and mvpUserID, set by Init, feed the later steps and the getters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MatchSummaryControl : MonoBehaviour
{
    public GameObject pnlSummary;
    public Text winLoseTxt;
    public Text teamScoreTxt;
    public Text opponentScoreTxt;
    /// <summary>
    /// Entry 0 is shown for a win and entry 1 for the MVP.
    /// </summary>
    public List<Text> BonusTxt = new List<Text>();

    [Header("ScoreBoard Items")]
    public GameObject pnlScore;
    public Transform teamSummaryParent, opponentSummaryParent;
    [HideInInspector]
    public List<UserSummary> teamSummary = new List<UserSummary>();
    [HideInInspector]
    public List<UserSummary> opponentSummary = new List<UserSummary>();

    [Header("TeamView Items")]
    public GameObject pnlTeamView;
    public GameObject MvpHeader;
    public Text[] playersName;
    public Transform[] teamPadestal;

    [Header("SoloView Items")]
    public Transform soloPadestal;
    public GameObject pnlSoloView;
    public Image LevelFillBarImg;
    public Text ExpTxt, LevelTxt;
    public SummaryRank rankBadge;
    public GameObject watchAds;

    /// <summary>
    /// Account id of the MVP on the player's team, or null when no teammate is MVP.
    /// </summary>
    string mvpUserID;

    int isWin = -1;// -1:lose, 0:draw, 1:win

    void Start()
    {
        Debug.Log("init child");
        // Each child must carry a UserSummary; row j of a side is filled by that team's user j in
        // Init.
        for (int i = 0; i < teamSummaryParent.childCount; i++)
        {
            teamSummary.Add(teamSummaryParent.GetChild(i).GetComponent<UserSummary>());
        }

        for (int i = 0; i < opponentSummaryParent.childCount; i++)
        {
            opponentSummary.Add(opponentSummaryParent.GetChild(i).GetComponent<UserSummary>());
        }
    }

    public void Init(MatchData data)
    {
        isWin = -1;
        mvpUserID = null;
        int winTeamIdx = 0;
        int maxKill = -1;
        int tieCount = 0;
        winLoseTxt.text = "LOSE";

        for (int i = 0; i < data.Teams.Count; i++)
        {
            // The first team with the highest kill total wins, and tieCount counts teams that
            // equal the running maximum. Example: kills 4 and 4 give winTeamIdx 0 and tieCount 1.
            if (data.Teams[i].totalKill > maxKill)
            {
                maxKill = data.Teams[i].totalKill;
                winTeamIdx = i;
            }//check draw
            else if (data.Teams[i].totalKill == maxKill)
            {
                tieCount++;
            }

            if (i == BattleController._current.myRobo.teamIdx)
            {
                teamScoreTxt.text = data.Teams[i].totalKill.ToString();
            }
            else
            {
                // Every other team writes to the same opponent label, so the last one shown wins.
                opponentScoreTxt.text = data.Teams[i].totalKill.ToString();
            }

            // Users index the row lists directly, so a team needs no more users than there are
            // rows.
            for (int j = 0; j < data.Teams[i].users.Count; j++)
            {
                if (i == BattleController._current.myRobo.teamIdx)
                {
                    teamSummary[j].Init(data.Teams[i].users[j]);
                }
                else
                {
                    opponentSummary[j].Init(data.Teams[i].users[j]);
                }
            }
        }

        if (winTeamIdx == BattleController._current.myRobo.teamIdx)
        {
            isWin = 1;
            winLoseTxt.text = "WIN";
        }

        // A draw needs tieCount to be one less than the team count; with two teams at 4 and 4 this
        // gives DRAW and isWin 0, replacing the WIN set when the player is on team 0.
        if (tieCount + 1 == data.Teams.Count)
        {
            isWin = 0;// make it draw
            winLoseTxt.text = "DRAW";
        }

        // Hidden first so it shows only if a teammate is marked MVP, under that teammate's name
        // label.
        MvpHeader.SetActive(false);
        for (int i = 0; i < data.Teams[BattleController._current.myRobo.teamIdx].users.Count; i++)
        {
            // Teammates are found in the battle players by match id, put on pedestal i, and given
            // zero local position and rotation and unit scale on both the player and its robot
            // model.
            RoboControl player = BattleController._current.players[data.Teams[BattleController._current.myRobo.teamIdx].users[i].id];

            player.transform.SetParent(teamPadestal[i]);
            player.transform.localPosition = player.roboObj.transform.localPosition = Vector3.zero;
            player.transform.localEulerAngles = player.roboObj.transform.localEulerAngles = Vector3.zero;
            player.transform.localScale = player.roboObj.transform.localScale = Vector3.one;
            player.weaponPrefab.SetActive(false);
            // Alpha is forced to 1 on hair and body materials and the weapon hidden before the
            // robot is shown.
            player.roboObj.hairRenderer.material.SetFloat("_Alpha", 1);
            player.roboObj.meshRenderer.material.SetFloat("_Alpha", 1);
            if (player.isMaster)
            {
                player.DisableAllTargeting();
            }

            player.gameObject.SetActive(true);
            BattleController._current.ChangeObjLayer(player.roboObj.gameObject, LayerMask.NameToLayer("Default"), true);
            // Only a win passes true; a draw, like a loss, also plays the lose jingle below.
            player.roboObj.WinLoseAnim((isWin == 1));

            playersName[i].text = data.Teams[BattleController._current.myRobo.teamIdx].users[i].username;

            if (data.Teams[BattleController._current.myRobo.teamIdx].users[i].isMVP)
            {
                MvpHeader.transform.SetParent(playersName[i].transform);
                MvpHeader.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                MvpHeader.GetComponent<RectTransform>().localScale = Vector3.one;
                MvpHeader.SetActive(true);
                mvpUserID = data.Teams[BattleController._current.myRobo.teamIdx].users[i].userId;
            }
        }

        if (isWin == 1)
        {
            GameControl._current.audioControl.ChangeBGM(GameControl._current.audioControl.WinJinggle, false);
        }
        else
        {
            GameControl._current.audioControl.ChangeBGM(GameControl._current.audioControl.LoseJinggle, false);
        }

        pnlSummary.SetActive(true);
        pnlTeamView.SetActive(true);
        pnlSoloView.SetActive(false);
        pnlScore.SetActive(false);

        GameControl._current.chatControl.CloseChatInGame();
    }

    public void TeamViewNext()
    {
        pnlTeamView.SetActive(false);
        pnlSoloView.SetActive(true);

        BattleController._current.myRobo.transform.SetParent(soloPadestal);
        // After reparenting, the robot tweens to the pedestal origin over 0.25 seconds.
        LeanTween.moveLocal(BattleController._current.myRobo.gameObject, Vector3.zero, 0.25f);

        watchAds.SetActive(true);
        LevelTxt.text = "Lvl. " + GameControl.myUserData.level;
        ExpTxt.text = GameControl.myUserData.experience + " EXP";
        LevelFillBarImg.fillAmount = GameControl.myUserData.GetExpPercentage();
        if (isWin == 1)
        {
            BonusTxt[0].gameObject.SetActive(true);
        }
        else
        {
            BonusTxt[0].gameObject.SetActive(false);
        }

        if (mvpUserID == GameControl.myUserData.id)
        {
            BonusTxt[1].gameObject.SetActive(true);
        }
        else
        {
            BonusTxt[1].gameObject.SetActive(false);
        }

        // isWin (-1, 0 or 1) becomes the star change for the rank animation.
        rankBadge.Init(isWin);
    }

    public void DoubleRewardsText()
    {
        for (int i = 0; i < BonusTxt.Count; i++)
        {
            // Each bonus text must hold a '+' followed by an integer; that amount is appended
            // again, so "Win +50" becomes "Win +50 +50". Every entry changes, shown or hidden.
            string[] strSplit = BonusTxt[i].text.Split('+');

            BonusTxt[i].text += " +" + int.Parse(strSplit[1]);
        }
    }

    public void SoloViewNext()
    {
        pnlSoloView.SetActive(false);
        pnlScore.SetActive(true);
    }

    public void ClearPadestal()
    {
        for (int i = 0; i < teamPadestal.Length; i++)
        {
            // Counts down through the children, destroying each except the player's own robot.
            for (int j = teamPadestal[i].childCount - 1; j >= 0; j--)
            {//remove all child
                if (teamPadestal[i].GetChild(j).gameObject != BattleController._current.myRobo.gameObject)
                {
                    Destroy(teamPadestal[i].GetChild(j).gameObject);
                }
            }
        }
    }

    public void WatchAds()
    {
        AdManager._current.ShowAd(AdType.reward);
    }



    public string getMVPUserID()
    {
        return mvpUserID;
    }

    public int getisWin()
    {
        return isWin;
    }
}
