using System.Collections.Generic;
using UnityEngine;

public class BattleController : MonoBehaviour
{
    public static BattleController _current;
    public static bool matchStart;

    public bool inGame;
    public RoboControl myRobo;
    public GameObject myPlayer;
    public string myId;
    public string lastKiller;
    public int goldCount;

    public Dictionary<string, RoboControl> players = new Dictionary<string, RoboControl>();
    public Dictionary<string, HPBarControl> playerHP = new Dictionary<string, HPBarControl>();

    public TimerUI timer;
    public BattleUIController battleUI;
    public LeaderboardControl leaderboardControl;
    public LogTextManager logTxtMgr;

    public GameObject canvasBattle;
    public GameObject pnlBullet;
    public GameObject pnlReloadText;
    public GameObject pnlKillScreen;
    public CanvasGroup bloodHitScreen;
    public Transform bushContainer;
    public GameObject revengeMarker;
    public List<GameObject> projectileDebug = new List<GameObject>();

    void Awake()
    {
        if (_current == null)
        {
            _current = this;
        }
    }

    public void Init()
    {
    }

    public void ChangeObjLayer(GameObject obj, int layer, bool recursive)
    {
        obj.layer = layer;
        if (recursive)
        {
            foreach (Transform child in obj.transform)
            {
                ChangeObjLayer(child.gameObject, layer, true);
            }
        }
    }

    public void ToggleHideInBush(RoboControl robo, int hideCounter, GameObject[] bushes)
    {
    }

    public void AddGoldCount(int amount)
    {
        goldCount += amount;
    }

    public void ExitGame(bool isFinished)
    {
    }
}
