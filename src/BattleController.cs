using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the battle on the client: registers the match messages, loads the map, spawns every
/// fighter with its HP bar, name plate and markers, and hands each server message on to the
/// fighter it is about. Every payload starts with the battle player id it concerns.
/// </summary>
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
    Dictionary<string, GameObject> powerUps = new Dictionary<string, GameObject>();

    public TimerUI timer;
    public BattleUIController battleUI;
    public LeaderboardControl leaderboardControl;
    public LogTextManager logTxtMgr;
    public BattleInfoTimer infoTimer;
    public BattlePlayerIconControl playerIcon;
    public IconIndicatorControl indicatorTemplate;
    public FirstRankIndicator firstRankIndicator;
    public FirstRankAuraControl firstRankAura;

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
        GameClient client = GameControl.client;
        client.On("matchfound", OnMatchFound);
        client.On("playerjoin", OnPlayerJoin);
        client.On("playerleft", OnPlayerLeft);
        client.On("matchbegin", OnMatchBegin);
        client.On("mv", OnMove);
        client.On("mvsync", OnMoveSync);
        client.On("atk", OnAttack);
        client.On("charskill", OnCharSkill);
        client.On("multishoot", OnMultiShoot);
        client.On("dash", OnDash);
        client.On("hp", OnHealth);
        client.On("dead", OnDead);
        client.On("respawn", OnRespawn);
        client.On("score", OnScore);
        client.On("buff", OnBuff);
        client.On("unbuff", OnRemoveBuff);
        client.On("debuff", OnDebuff);
        client.On("pu", OnPowerUp);
        client.On("pupick", OnPowerUpPicked);
        client.On("spd", OnSpeed);
        client.On("atkup", OnAttackUpgrade);
        client.On("matchend", OnMatchEnd);
    }

    void LateUpdate()
    {
        if (revengeMarker.activeSelf && players.ContainsKey(lastKiller))
        {
            revengeMarker.transform.position = players[lastKiller].transform.position;
        }
    }

    /// <summary>
    /// room id, my battle player id: the menu closes and the battle canvas opens on the map.
    /// </summary>
    void OnMatchFound(string e)
    {
        myId = Data.GetString(e, 1);
        inGame = true;
        matchStart = false;
        lastKiller = string.Empty;
        goldCount = 0;
        revengeMarker.SetActive(false);
        leaderboardControl.scoreList.Clear();
        LobbyController._current.OnMatchFound();

        TembokList.InitList((TextAsset)Resources.Load("XML/tembok", typeof(TextAsset)));
        BushList.InitList((TextAsset)Resources.Load("XML/bush", typeof(TextAsset)));
        WallAndBush.UpdateWallAndBush();
        for (int i = 0; i < BushList.bushData.bushes.Count; i++)
        {
            GameObject bush = bushContainer.GetChild(i).gameObject;
            bush.transform.position = new Vector3(Grid.GetGridCenterPosition(BushList.bushData.bushes[i].grid).x, 0, Grid.GetGridCenterPosition(BushList.bushData.bushes[i].grid).y);
            ChangeObjLayer(bush, LayerMask.NameToLayer(BushList.bushData.bushes[i].id.ToString()), true);
            bush.SetActive(true);
        }

        GameControl._current.State = GameState.BATTLE;
        GameControl._current.loadingSceneControl.ShowLoading(() => {
            GameControl._current.DisableMainMenu();
            pnlKillScreen.SetActive(false);
            canvasBattle.SetActive(true);
            GameControl._current.loadingSceneControl.DismissLoading();
        });
    }

    /// <summary>
    /// id, userId, name, team, robo, skin, weapon, weapon skin, pet (-1 none), pet skin, the three
    /// colours, x, z, facing, hp, emoji, score, kills, deaths.
    /// </summary>
    void OnPlayerJoin(string e)
    {
        string id = Data.GetString(e, 0);
        bool master = id == myId;
        GameObject go = ResourceManager._current.CreatePlayer();
        go.name = id;
        go.SetActive(true);
        RoboControl r = go.GetComponent<RoboControl>();
        r.id = id;
        r.nama = Data.GetString(e, 2);
        r.teamIdx = Data.GetInt(e, 3);
        r.color1 = Data.GetColor(',', e, 10);
        r.color2 = Data.GetColor(',', e, 11);
        r.color3 = Data.GetColor(',', e, 12);
        r.emoji = Data.GetInt(e, 17);
        r.InitRobo(Data.GetInt(e, 4), Data.GetInt(e, 5), Data.GetInt(e, 6), Data.GetInt(e, 7), Data.GetInt(e, 8), Data.GetInt(e, 9), master);
        r.transform.position = r.moveRange = new Vector3(Data.GetFloat(e, 13), 0, Data.GetFloat(e, 14));
        r.SetRotationEuler(new Vector3(0, Data.GetFloat(e, 15), 0));
        r.UpdateHealth(Data.GetFloat(e, 16));
        players[id] = r;

        if (r.petIdx >= 0)
        {
            r.pet = ResourceManager._current.CreatePet(r.petIdx, r.petSkinIdx);
            r.pet.transform.SetParent(go.transform, false);
            r.pet.transform.localPosition = new Vector3(-3, 0, -3);
            r.pet.gameObject.SetActive(true);
        }

        HPBarControl hp = ResourceManager._current.CreateHPBar(master).GetComponent<HPBarControl>();
        hp.transform.SetParent(canvasBattle.transform, false);
        hp.InitHPBar(id, r.nama, ResourceManager._current.CreateNamePlate(), r.emoji, master);
        hp.SetTeaming();
        playerHP[id] = hp;

        leaderboardControl.scoreList[id] = new UserMatchData {
            id = id, userId = Data.GetString(e, 1), username = r.nama, character = r.roboIdx, weapon = r.weaponIdx, pet = r.petIdx,
            score = Data.GetInt(e, 18), killCount = Data.GetInt(e, 19), deathCount = Data.GetInt(e, 20)
        };
        UpdateLeaderboard();

        if (master)
        {
            myRobo = r;
            myPlayer = go;
            battleUI.InitButtons();
            playerIcon.SetIcon(ResourceManager._current.GetItemCardIcon(0, r.roboIdx, r.skinIdx));
            // the teammates who joined before the player
            foreach (RoboControl o in players.Values)
            {
                if (o != r && o.teamIdx == r.teamIdx)
                {
                    AddTeammateIndicator(o.id);
                }
            }
        }
        else if (players.ContainsKey(myId) && r.teamIdx == myRobo.teamIdx)
        {
            AddTeammateIndicator(id);
        }
    }

    void AddTeammateIndicator(string id)
    {
        Instantiate(indicatorTemplate.gameObject, indicatorTemplate.transform.parent).GetComponent<IconIndicatorControl>().InitIndicator(id);
    }

    void OnPlayerLeft(string e)
    {
        string id = Data.GetString(e, 0);
        if (players.ContainsKey(id))
        {
            Destroy(players[id].gameObject);
            players.Remove(id);
            playerHP.Remove(id);
            leaderboardControl.scoreList.Remove(id);
            UpdateLeaderboard();
        }
    }

    /// <summary>
    /// Seconds left: the fight starts and the round timer counts down on server time.
    /// </summary>
    void OnMatchBegin(string e)
    {
        timer.Init(true, Data.GetFloat(e, 0), false, null, StopwatchType.serverTime);
        infoTimer.gameObject.SetActive(true);
        infoTimer.AssignInfoTimer("FIGHT!", 3, Color.black);
        matchStart = true;
    }

    /// <summary>
    /// id, rot, speed multiplier: another fighter's move packet, queued for its next steps.
    /// </summary>
    void OnMove(string e)
    {
        RoboControl r = Player(e);
        if (r != null && !r.isMaster)
        {
            r.movDirs.Add(new MovementStat(MovementSystem.RotToDir(Data.GetFloat(e, 1)), Data.GetFloat(e, 2), 0));
        }
    }

    /// <summary>
    /// id, x, z: another fighter's position as the server keeps it.
    /// </summary>
    void OnMoveSync(string e)
    {
        RoboControl r = Player(e);
        if (r != null && !r.isMaster)
        {
            r.OnMoveReceived(new Vector3(Data.GetFloat(e, 1), 0, Data.GetFloat(e, 2)), r.roboObj.transform.localEulerAngles.y);
        }
    }

    /// <summary>
    /// id, angle, setDir, magnitude, attack index, x, z, the attacker's stamina left.
    /// </summary>
    void OnAttack(string e)
    {
        RoboControl r = Player(e);
        if (r == null)
            return;
        r.SetAtt(true, MovementSystem.RotToDir(Data.GetFloat(e, 1)), new Vector2(Data.GetFloat(e, 5), Data.GetFloat(e, 6)), Data.GetInt(e, 2) == 1, Data.GetInt(e, 4), Data.GetFloat(e, 3));
        if (r.isMaster)
        {
            r.currStamina = Data.GetInt(e, 7);
        }
    }

    /// <summary>
    /// id, angle, setDir, x, z.
    /// </summary>
    void OnCharSkill(string e)
    {
        RoboControl r = Player(e);
        if (r != null)
        {
            r.ConfirmCharSkillSuccess(true, MovementSystem.RotToDir(Data.GetFloat(e, 1)), new Vector2(Data.GetFloat(e, 3), Data.GetFloat(e, 4)), Data.GetInt(e, 2) == 1);
        }
    }

    /// <summary>
    /// id, x, z, angle, magnitude: one more projectile of a spread.
    /// </summary>
    void OnMultiShoot(string e)
    {
        RoboControl r = Player(e);
        if (r != null)
        {
            Vector2 dir = MovementSystem.RotToDir(Data.GetFloat(e, 3));
            r.MultiShoot(new Vector2(Data.GetFloat(e, 1), Data.GetFloat(e, 2)), new Vector3(dir.x, 0, dir.y), Data.GetFloat(e, 4));
        }
    }

    /// <summary>
    /// id, direction x, z (0,0: the way it faces), stamina left.
    /// </summary>
    void OnDash(string e)
    {
        RoboControl r = Player(e);
        if (r == null)
            return;
        r.Dash(new Vector2(Data.GetFloat(e, 1), Data.GetFloat(e, 2)));
        if (r.isMaster)
        {
            r.currStamina = Data.GetInt(e, 3);
        }
    }

    /// <summary>
    /// id, hp, the hitting weapon's type; for a hit, the attacker's id and skill charge with what the hit earned.
    /// </summary>
    void OnHealth(string e)
    {
        RoboControl r = Player(e);
        if (r != null)
        {
            r.UpdateHealth(Data.GetFloat(e, 1), (WeaponType)Data.GetInt(e, 2));
        }
        RoboControl attacker;
        if (players.TryGetValue(Data.GetString(e, 3), out attacker))
        {
            attacker.AddCharSkillCharge(Data.GetFloat(e, 4));
        }
    }

    /// <summary>
    /// victim id, killer id, victim deaths, killer score, killer kills.
    /// </summary>
    void OnDead(string e)
    {
        RoboControl victim = Player(e);
        string killerId = Data.GetString(e, 1);
        if (victim == null || !players.ContainsKey(killerId))
            return;
        RoboControl killer = players[killerId];
        int kills = Data.GetInt(e, 4);
        int team = killer.teamIdx == 0 ? 1 : 0;

        GameObject fx = ResourceManager._current.GetDestroyEffect();
        if (fx != null)
        {
            fx.transform.position = victim.transform.position;
            fx.SetActive(true);
        }
        victim.UpdateHealth(0);
        victim.RemoveAllBuffs();
        victim.RemoveAllDebuffs();
        victim.gameObject.SetActive(false);
        playerHP[victim.id].gameObject.SetActive(false);
        playerHP[victim.id].nameControl.gameObject.SetActive(false);

        logTxtMgr.ActivateTxt(KillLogType.kill, killer.nama, victim.nama, killer.isMaster, team);
        KillStreakController.CheckForStreak(killer.nama, kills, killer.isMaster, team);
        if (killer.isMaster)
        {
            ResourceManager._current.ShowPointGet(killer, Data.GetInt(e, 3));
            ResourceManager._current.ShowGoldText(e);
            if (victim.id == lastKiller)
            {
                lastKiller = string.Empty;
                revengeMarker.SetActive(false);
            }
        }
        leaderboardControl.scoreList[killer.id].score = Data.GetInt(e, 3);
        leaderboardControl.scoreList[killer.id].killCount = kills;
        leaderboardControl.scoreList[victim.id].deathCount = Data.GetInt(e, 2);
        UpdateLeaderboard();

        if (victim.isMaster)
        {
            lastKiller = killer.id;
            revengeMarker.SetActive(true);
            playerIcon.Dead();
            ContinueControl cont = pnlKillScreen.GetComponent<ContinueControl>();
            cont.killerName.text = killer.nama;
            cont.ResetClickTime();
            pnlKillScreen.SetActive(true);
            pnlKillScreen.GetComponent<CanvasGroup>().alpha = 1;
            GameControl._current.activePanels.Insert(0, pnlKillScreen);
        }
    }

    /// <summary>
    /// id, x, z, facing, hp.
    /// </summary>
    void OnRespawn(string e)
    {
        RoboControl r = Player(e);
        if (r == null)
            return;
        r.Respawn(new Vector3(Data.GetFloat(e, 1), 0, Data.GetFloat(e, 2)), new Vector3(0, Data.GetFloat(e, 3), 0), Data.GetFloat(e, 4));
        if (r.isMaster)
        {
            pnlKillScreen.SetActive(false);
            GameControl._current.activePanels.Remove(pnlKillScreen);
        }
    }

    /// <summary>
    /// id, score, kills, deaths.
    /// </summary>
    void OnScore(string e)
    {
        RoboControl r = Player(e);
        if (r == null)
            return;
        if (r.isMaster)
        {
            ResourceManager._current.ShowPointGet(r, Data.GetInt(e, 1));
        }
        UserMatchData u = leaderboardControl.scoreList[r.id];
        u.score = Data.GetInt(e, 1);
        u.killCount = Data.GetInt(e, 2);
        u.deathCount = Data.GetInt(e, 3);
        UpdateLeaderboard();
    }

    /// <summary>
    /// id, buff type, duration (ms).
    /// </summary>
    void OnBuff(string e)
    {
        RoboControl r = Player(e);
        if (r != null)
        {
            r.ApplyBuff(Data.GetInt(e, 1), Data.GetFloat(e, 2));
        }
    }

    /// <summary>
    /// id, buff type.
    /// </summary>
    void OnRemoveBuff(string e)
    {
        RoboControl r = Player(e);
        if (r == null)
            return;
        Buff b = r.buffs.Find(x => (int)x.type == Data.GetInt(e, 1));
        if (b != null)
        {
            r.RemoveBuff(b);
        }
    }

    /// <summary>
    /// id, debuff type, duration (ms), value.
    /// </summary>
    void OnDebuff(string e)
    {
        RoboControl r = Player(e);
        if (r != null && r.gameObject.activeInHierarchy)
        {
            r.StartCoroutine(r.ApplyDebuff(Data.GetInt(e, 1), Data.GetFloat(e, 2), Data.GetFloat(e, 3)));
        }
    }

    /// <summary>
    /// power-up id, type, x, z.
    /// </summary>
    void OnPowerUp(string e)
    {
        GameObject pu = ResourceManager._current.CreatePU(Data.GetInt(e, 1));
        pu.transform.position = new Vector3(Data.GetFloat(e, 2), 0, Data.GetFloat(e, 3));
        pu.SetActive(true);
        powerUps[Data.GetString(e, 0)] = pu;
    }

    /// <summary>
    /// power-up id, the picking fighter's id, type.
    /// </summary>
    void OnPowerUpPicked(string e)
    {
        string puId = Data.GetString(e, 0);
        if (powerUps.ContainsKey(puId))
        {
            Destroy(powerUps[puId]);
            powerUps.Remove(puId);
        }
        if (players.ContainsKey(Data.GetString(e, 1)))
        {
            players[Data.GetString(e, 1)].PUPickCount[Data.GetInt(e, 2)]++;
        }
    }

    /// <summary>
    /// id, speed multiplier.
    /// </summary>
    void OnSpeed(string e)
    {
        RoboControl r = Player(e);
        if (r != null)
        {
            r.SetSpeedMultiplier(Data.GetFloat(e, 1));
        }
    }

    /// <summary>
    /// id, projectile model, bullets: a split or big power-up's attack, and the normal one (0, 1) when it ends.
    /// </summary>
    void OnAttackUpgrade(string e)
    {
        RoboControl r = Player(e);
        if (r != null)
        {
            r.AttackUpgrade(Data.GetInt(e, 1), Data.GetInt(e, 2));
        }
    }

    /// <summary>
    /// Kills of each team, then the users: "id:userId:name:mvp:score:robo:weapon:pet:kills:deaths:assists:team:stars"
    /// joined by ';'.
    /// </summary>
    void OnMatchEnd(string e)
    {
        matchStart = false;
        timer.Stop();
        MatchData data = new MatchData();
        int teams = Data.CheckDataLength(e) - 1;
        for (int i = 0; i < teams; i++)
        {
            data.Teams.Add(new MatchData.Team { totalKill = Data.GetInt(e, i) });
        }
        string users = Data.GetString(e, teams);
        UserMatchData mine = null;
        foreach (string u in users.Split(';'))
        {
            UserMatchData d = new UserMatchData {
                id = Data.GetString(':', u, 0), userId = Data.GetString(':', u, 1), username = Data.GetString(':', u, 2),
                isMVP = Data.GetInt(':', u, 3) == 1, score = Data.GetInt(':', u, 4), character = Data.GetInt(':', u, 5),
                weapon = Data.GetInt(':', u, 6), pet = Data.GetInt(':', u, 7), killCount = Data.GetInt(':', u, 8),
                deathCount = Data.GetInt(':', u, 9), assistCount = Data.GetInt(':', u, 10), rank = new Rank(Data.GetInt(':', u, 12))
            };
            data.Teams[Data.GetInt(':', u, 11)].users.Add(d);
            if (d.id == myId)
            {
                mine = d;
            }
        }
        if (mine != null)
        {
            GameControl._current.UpdateAchievement(mine);
        }
        pnlKillScreen.SetActive(false);
        GameControl._current.activePanels.Remove(pnlKillScreen);
        GameControl._current.matchSummaryControl.Init(data);
    }

    RoboControl Player(string e)
    {
        RoboControl r;
        players.TryGetValue(Data.GetString(e, 0), out r);
        return r;
    }

    /// <summary>
    /// Ranks the board; the first-ranked fighter wears the aura and, when it isn't the player,
    /// the screen-edge pointer shows where it is.
    /// </summary>
    void UpdateLeaderboard()
    {
        string first = leaderboardControl.Refresh();
        if (first == null || !players.ContainsKey(first) || leaderboardControl.scoreList[first].score == 0)
        {
            firstRankIndicator.target = null;
            firstRankAura.gameObject.SetActive(false);
            return;
        }
        RoboControl r = players[first];
        firstRankIndicator.target = r.isMaster ? null : r.gameObject;
        firstRankIndicator.gameObject.SetActive(true);
        firstRankAura.SetUserEarTail(r);
        firstRankAura.SetAuraAll(r.roboObj.meshRenderer);
        firstRankAura.gameObject.SetActive(true);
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

    /// <summary>
    /// A fighter hiding in a bush: the bush's leaves turn see-through for the player inside it and
    /// stay solid for everyone else.
    /// </summary>
    public void ToggleHideInBush(RoboControl robo, int hideCounter, GameObject[] bushes)
    {
        bool seeThrough = myRobo != null && myRobo.isBushHide && myRobo.lastBushId == robo.lastBushId;
        foreach (GameObject bush in bushes)
        {
            bush.GetComponent<Renderer>().material.SetFloat("_Alpha", seeThrough ? 0.5f : 1f);
        }
    }

    public void AddGoldCount(int amount)
    {
        goldCount += amount;
    }

    /// <summary>
    /// Leaves the battle for the main menu: the match's fighters, bars and power-ups go and the
    /// server learns that the player is back in the menu.
    /// </summary>
    public void ExitGame(bool isFinished)
    {
        if (!inGame)
            return;
        inGame = false;
        matchStart = false;
        timer.Stop();
        foreach (RoboControl r in players.Values)
        {
            if (r != null)
            {
                Destroy(r.gameObject);
            }
        }
        players.Clear();
        foreach (HPBarControl hp in playerHP.Values)
        {
            if (hp != null)
            {
                hp.DestroySelf();
            }
        }
        playerHP.Clear();
        foreach (GameObject pu in powerUps.Values)
        {
            Destroy(pu);
        }
        powerUps.Clear();
        leaderboardControl.scoreList.Clear();
        UpdateLeaderboard();
        revengeMarker.SetActive(false);
        pnlKillScreen.SetActive(false);
        GameControl._current.activePanels.Remove(pnlKillScreen);
        GameControl._current.CloseToMain(); // the party's lobby, which the match broke up, closes too
        GameControl._current.State = GameState.MAINMENU;
        CharacterSelectControl._current.EnablingObject();
        GameControl.client.Send("entermenu", string.Empty);
    }
}
