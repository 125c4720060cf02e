using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameHarness;

// Jobs: the match, the map, fighters, HUD, moves, attacks, hits, deaths, buffs, power-ups, room chat and exit,
// through BattleController and the server stand-in's match.
public class BattleTests
{
    static BattleController B => BattleController._current;

    /// <summary>Login, tap to start, and a match for the player (as matchmaking would start it), until the fight begins.</summary>
    static GameServer.Server.Match Fight(GameHarness h, string name = "Kai")
    {
        h.LoginGuest(name);
        h.TapToStart();
        return h.StartMatch();
    }

    [Fact]
    public void MatchStartOpensTheBattleWithEveryFighterTheMapAndTheTimerAndAfterItThePartyLobbyOpensAgain()
    {
        using var h = new GameHarness();
        h.Server.MatchWaitMs = 300;
        h.Server.MatchSeconds = 5;
        h.LoginGuest("Kai");
        h.TapToStart();
        h.ClosePopups();
        // the party lobby, ready, start: matchmaking starts the match
        var lobby = h.Game.lobbyControl;
        lobby.OpenLobby(0);
        h.StepUntil(() => lobby.owner != null);
        lobby.ButtonReady();
        h.StepUntil(() => BattleController.matchStart && B.canvasBattle.activeInHierarchy && B.players.Count == h.Server.MatchSize);
        h.Step(0.5f);
        var match = h.Server.MatchOf(GameControl.myUserData.id);
        Assert.False(h.Game.pnlMain.activeSelf);
        Assert.Equal(h.Server.MatchSize, B.players.Count);
        foreach (var f in match.Fighters)
        {
            var r = B.players[f.Id];
            Assert.Equal(RoboList.roboData.robos[f.Robo].code, r.code);
            Assert.Equal(f.Weapon, r.weaponIdx);
            Assert.NotNull(r.weaponPrefab);
            Assert.Equal(f.Pet >= 0, r.pet != null);
            Assert.Equal(1f, r.health);
            Assert.Equal(new Vector3(f.X, 0, f.Z), r.transform.position);
            Assert.Equal(f.Name, B.playerHP[f.Id].nameControl.nameTxt.text);
            Assert.True(B.playerHP[f.Id].nameControl.gameObject.activeInHierarchy);
            Assert.True(B.playerHP[f.Id].gameObject.activeInHierarchy);
        }
        Assert.Same(B.players["p1"], B.myRobo);
        Assert.True(B.myRobo.isMaster);
        Assert.Equal(match.Fighters.Count(f => f.Team == 0) - 1, B.canvasBattle.GetComponentsInChildren<IconIndicatorControl>().Length);
        Assert.StartsWith("1. ", B.leaderboardControl.rows[0].text);
        Assert.True(B.leaderboardControl.rows[0].gameObject.activeInHierarchy && B.timer.timerTxt.gameObject.activeInHierarchy);
        // the round timer counts down from the match's length on the server's clock
        string start = B.timer.timerTxt.text;
        h.Step(2);
        Assert.NotEqual(start, B.timer.timerTxt.text);
        Assert.StartsWith("00:0", B.timer.timerTxt.text);
        // the match ends: through the summary to the menu, and Play opens the lobby again
        var summary = h.Game.matchSummaryControl;
        h.StepUntil(() => summary.pnlSummary.activeInHierarchy);
        h.Step(1);
        summary.TeamViewNext();
        h.Step(1);
        summary.SoloViewNext();
        h.Step(1);
        summary.pnlScore.transform.GetComponentsInChildren<Button>(true).First(b => b.name == "Home0").onClick.Invoke();
        h.StepUntil(() => h.Game.pnlMain.activeInHierarchy);
        h.Step(2);
        lobby.OpenLobby(0);
        h.StepUntil(() => lobby.owner == GameControl.myUserData && lobby.ui.gameObject.activeInHierarchy);
        h.Step(1);
        Assert.Same(lobby.ui.gameObject, h.Game.activePanels[0]);
        Assert.False(lobby.isFinding);
        Assert.NotNull(h.MyAccount().Lobby);
    }

    static PointerEventData Touch(float x, float y) => new PointerEventData(null) { position = new Vector2(x, y) };

    static Text Reload => B.pnlReloadText.transform.GetChild(0).GetComponent<Text>();

    static GameServer.Server.Fighter Fighter(GameServer.Server.Match m, string id) => m.Fighters.First(f => f.Id == id);

    [Fact]
    public void TheJoystickWalksTheFighterToWallsBushesAndTheBorderAndOthersMoveFromRelayedMoves()
    {
        using var h = new GameHarness();
        var match = Fight(h);
        var me = B.myRobo;
        var stick = B.battleUI.movementJoystick;
        // down from (-3, 0) onto the wall cell at x -6..0, z -48..-42
        stick.ControllerDrag(Touch(0, -100));
        h.StepUntil(() => me.transform.position.z < -38); // the walk waits on the server's replies in real time
        h.Step(1f);
        Assert.True(me.transform.position.z > -42, me.transform.position.ToString());
        Assert.Equal(-3f, me.transform.position.x, 1); // walking straight down, give or take the server sync
        stick.ControllerRelease(Touch(0, 0));
        h.Step(1.5f);
        var f = Fighter(match, "p1");
        Assert.Equal(me.transform.position.x, f.X, 1);
        Assert.Equal(me.transform.position.z, f.Z, 1);
        // up again and left into the bush at x -48..-42, z 0..6, then through it to the border
        stick.ControllerDrag(Touch(0, 100));
        h.StepUntil(() => me.transform.position.z > 1);
        stick.ControllerRelease(Touch(0, 0));
        h.Step(0.5f);
        Assert.InRange(me.transform.position.z, 0f, 6f);
        stick.ControllerDrag(Touch(-100, 0));
        h.StepUntil(() => me.isBushHide);
        Assert.Equal(0, me.lastBushId);
        Assert.Equal(0.5f, me.roboObj.meshRenderer.material.GetFloat("_Alpha"));
        Assert.True(h.Game.hideBushCamView.enabled);
        h.Step(6);
        Assert.False(me.isBushHide);
        Assert.Equal(-h.Server.Settings.Vars.MaxBorderX, me.transform.position.x);
        // another fighter walks the moves the server relays, from where the server last put it
        var other = B.players["p2"];
        h.Server.Push(GameControl.myUserData.id, "mvsync", "p2,0,30");
        h.Step(0.3f);
        for (int i = 0; i < 3; i++)
            h.Server.Push(GameControl.myUserData.id, "mv", "p2,3.1416,2");
        h.Step(1.5f);
        Assert.InRange(other.transform.position.x, -20f, -5f);
        Assert.Equal(30f, other.transform.position.z, 1);
    }

    [Fact]
    public void OnTheSecondPlayersScreenOnlyTeammatesAreMarkedAndAFighterWhoStopsInABushHides()
    {
        using var h = new GameHarness();
        h.LoginGuest("Kai");
        h.TapToStart();
        h.ClosePopups();
        using var bea = h.MatchAfter("Bea");
        var match = h.Server.MatchOf(GameControl.myUserData.id);
        Assert.Equal(1, B.myRobo.teamIdx);
        Assert.Equal(match.Fighters.Count(f => f.Team == 1) - 1, B.canvasBattle.GetComponentsInChildren<IconIndicatorControl>().Length);
        // Bea (p1, at -3, 0) walks as her app's MovementSystem does, in turns of ten fixed steps: a packet each turn the stick
        // is held ('1'), then the stop with speed 0, her position every five turns (a second); into the bush at x -48..-42
        // in seven taps 0.6 s apart, out in one walk, in again in one walk of 1.3 s: Kai sees her where she stops, in the
        // bush hidden with her bar
        var other = B.players["p1"];
        float turn = Time.fixedDeltaTime * 10, mult = GameControl.speedNormalMultiplier, x = -3;
        float step = other.roboObj.speed * turn * mult * GameControl.movementSpd;
        int sent = 0, turns = 0;
        void Walk(string stick, float dirX, bool hides)
        {
            float rot = MovementSystem.DirToRot(new Vector2(dirX, 0));
            stick += "0000000000"; // then she stands two syncs long
            var app = Task.Run(() =>
            {
                for (int i = 0; i < stick.Length; i++)
                {
                    if (stick[i] == '1' || i > 0 && stick[i - 1] == '1')
                        bea.Send("msPk", $"{rot},{(stick[i] == '1' ? mult : 0)},{sent++}");
                    if (turns++ % 5 == 0)
                        bea.Send("msSp", $"{x},0,{sent - 1}");
                    if (stick[i] == '1')
                        x += MovementSystem.RotToDir(rot).x * step;
                    Thread.Sleep((int)(turn * 1000));
                }
            });
            h.StepUntil(() => app.IsCompleted, 30);
            h.Step(0.5f);
            Assert.Equal(hides, other.isBushHide);
            Assert.Equal(hides ? 0 : 1, B.playerHP["p1"].canvasGroup.alpha);
            Assert.Equal(x, other.transform.position.x, 1);
            Assert.Equal(0, other.transform.position.z, 1);
        }
        Walk("100100100100100100100", -1, true);
        Walk("1111111", 1, false);
        Walk("1111111", -1, true);
        // Kai walks into her bush, where her bar shows, and out again: hidden again, as she stays; his stop reaches Bea's
        // app as a stop (speed 0)
        var stick = B.battleUI.movementJoystick;
        stick.ControllerDrag(Touch(-100, 0));
        h.StepUntil(() => B.myRobo.isBushHide);
        Assert.Equal(1, B.playerHP["p1"].canvasGroup.alpha);
        stick.ControllerDrag(Touch(100, 0));
        h.StepUntil(() => !B.myRobo.isBushHide);
        Assert.Equal(0, B.playerHP["p1"].canvasGroup.alpha);
        stick.ControllerRelease(Touch(0, 0));
        h.StepUntil(() => bea.Payloads("mv").Any(p => p.StartsWith(B.myRobo.id + ",") && Data.GetFloat(p.Split(':')[0], 2) == 0), 5);
    }

    [Fact]
    public void ButtonsDashAttackAndSkillWithStaminaAndChargeRefusals()
    {
        using var h = new GameHarness();
        h.Server.InvulSeconds = 0;
        var match = Fight(h);
        var me = B.myRobo;
        var ui = B.battleUI;
        // dash: forward, the way the fighter faces
        ui.dashBtn.button.onClick.Invoke();
        h.StepUntil(() => me.transform.position.x > 15);
        h.Step(0.6f);
        // a tap on the attack button fires a pooled shuriken at the enemy in front, which is hit (on a phone that writes 0,1 too)
        var enemy = B.players["p2"];
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        ui.actionButtons[0].ControllerUp(Touch(0, 0));
        CultureInfo.CurrentCulture = culture;
        h.StepUntil(() => enemy.health < 1);
        Assert.Equal((1300f - 100) / 1300, enemy.health, 3);
        Assert.InRange(ui.actionButtons[1].cooldown.cd, 10f, 20f); // the hit earned 10% skill charge
        h.StepUntil(() => ResourceManager._current.projs["WS001"].Any(p => p.activeInHierarchy));
        Assert.Contains(enemy.transform.Cast<Transform>(), c => c.name.StartsWith("HitEffect") && c.gameObject.activeSelf);
        h.Step(0.6f);
        // the weapon skill (40 stamina) twice: the second time the stamina is out
        ui.actionButtons[2].ControllerUp(Touch(0, 0));
        h.StepUntil(() => me.currStamina < 40);
        h.Step(0.6f);
        int sent = h.Server.Read(s => Fighter(match, "p1").Stamina);
        ui.actionButtons[2].ControllerUp(Touch(0, 0));
        h.Step(0.5f);
        Assert.Equal("Out of Chakra", Reload.text);
        Assert.True(Reload.gameObject.activeSelf);
        Assert.Equal(sent, h.Server.Read(s => Fighter(match, "p1").Stamina));
        // the fighter's skill waits for its charge
        ui.actionButtons[1].ControllerUp(Touch(0, 0));
        Assert.Equal("Skill Charge is not enough", Reload.text);
        // and a dash without its 30 stamina is refused with the stamina text
        ui.dashBtn.button.onClick.Invoke();
        Assert.Equal("Out of Chakra", Reload.text);
        // the warning blinks, then hides
        h.StepUntil(() => Reload.color.a < 0.5f);
        h.StepUntil(() => !Reload.gameObject.activeSelf);
        Assert.Equal(1, Reload.color.a);
        // the enemy's dash slash (its weapon skill) from a tap, twice: the second as long as the first
        float Slash()
        {
            float x = enemy.transform.position.x;
            h.Server.Push(GameControl.myUserData.id, "atk", "p2,3.1416,1,0.1,2,0,0,100");
            h.Step(0.6f);
            return enemy.transform.position.x - x;
        }
        Assert.Equal(Slash(), Slash(), 1);
    }

    [Fact]
    public void HitsDeathsKillFeedStreaksScoresContinueAndRespawn()
    {
        using var h = new GameHarness();
        h.Server.InvulSeconds = 0;
        var match = Fight(h);
        var me = B.myRobo;
        // the player kills the enemy in front: fifth kill of the match
        h.Server.Read(s => { Fighter(match, "p2").Hp = 50; Fighter(match, "p1").Kills = 4; Fighter(match, "p1").Score = 400; return 0; });
        B.battleUI.actionButtons[0].ControllerUp(Touch(0, 0));
        h.StepUntil(() => !B.players["p2"].gameObject.activeSelf);
        h.Step(0.2f);
        var lines = B.logTxtMgr.GetComponentsInChildren<LogTextKillController>();
        Assert.Contains(lines, l => l.text1.text == "Kai<color=white> defeats</color>" && l.text2.text == "Ninja 2");
        Assert.Contains(lines, l => l.text1.text == "Kai<color=white> is</color>" && l.text2.text == "on a killing spree");
        Assert.Equal("5 kills", KillStreakController._current.text.text);
        Assert.Equal(2, B.goldCount);
        Assert.StartsWith("1. Kai 500", B.leaderboardControl.rows[0].text);
        Assert.True(B.firstRankAura.gameObject.activeSelf);
        Assert.Same(me, B.firstRankAura.user);
        // another fighter's tenth kill while the player's streak shows: announced once that one has gone, and shown
        h.Server.Read(s => { Fighter(match, "p3").Kills = 9; return 0; });
        h.Server.Strike(match, "p3", "p4", 5000);
        h.StepUntil(() => KillStreakController._current.text.text == "10 kills");
        h.Step(1);
        Assert.True(KillStreakController._current.prefab.activeSelf);
        h.StepUntil(() => B.players["p2"].gameObject.activeSelf && B.players["p2"].health == 1);
        // an enemy hits and then kills the player: blood on the screen, the kill screen, the revenge mark
        h.Server.Strike(match, "p2", "p1", 100);
        h.StepUntil(() => me.health < 1);
        Assert.Equal(1f, B.bloodHitScreen.alpha, 1);
        h.Server.Strike(match, "p2", "p1", 5000);
        h.StepUntil(() => B.pnlKillScreen.activeSelf);
        Assert.Equal("Ninja 2", B.pnlKillScreen.GetComponent<ContinueControl>().killerName.text);
        Assert.True(B.pnlKillScreen.GetComponent<ContinueControl>().killerName.gameObject.activeInHierarchy);
        Assert.True(B.revengeMarker.activeSelf);
        Assert.Same(B.pnlKillScreen, h.Game.activePanels[0]);
        // continue (the back key's action too): an ad, then the player is back
        Input.PressKey(KeyCode.Escape);
        h.Step(0.1f);
        Assert.DoesNotContain(B.pnlKillScreen, h.Game.activePanels);
        // a second tap on its button before the respawn takes no other panel off the stack
        var panels = h.Game.activePanels.ToList();
        Assert.True(B.pnlKillScreen.activeSelf);
        Tap(B.pnlKillScreen.GetComponent<ContinueControl>().continueButton);
        Assert.Equal(panels, h.Game.activePanels);
        h.StepUntil(() => me.gameObject.activeSelf && me.health == 1);
        Assert.False(B.pnlKillScreen.activeSelf);
        // it blinks through its 3 s of respawn invulnerability
        h.Step(1.5f);
        bool blinked = false;
        for (int i = 0; i < 5; i++, h.Step(0.1f))
            blinked |= me.roboObj.meshRenderer.material.GetColor("_ColorAdd") != Color.black;
        Assert.True(blinked);
        Assert.False(AdManager._current.adStatus);
    }

    [Fact]
    public void BuffsDebuffsAndPowerUpsShowAndEnd()
    {
        using var h = new GameHarness();
        h.Server.BuffSeconds = 0.5f;
        h.Server.BuffMs = 1000;
        h.Server.PowerUpSeconds = 0.5f;
        var match = Fight(h);
        var me = B.myRobo;
        // a shield for the player, then a slow for the next fighter, each for a second
        h.StepUntil(() => me.buffs.Count == 1);
        Assert.Equal(BuffType.shield, me.buffs[0].type);
        Assert.True(me.buffFXContainer.transform.Find("shield").gameObject.activeSelf);
        var other = B.players["p2"];
        h.StepUntil(() => other.debuffs.Count == 1);
        Assert.Equal(1f, other.speedMultiplier);
        Assert.Equal("SLOWED!", B.playerHP["p2"].statusDisplayHolder.transform.GetChild(0).GetChild(0).GetComponent<Text>().text);
        h.StepUntil(() => me.buffs.Count == 0 && other.debuffs.Count == 0);
        Assert.Equal(2f, other.speedMultiplier);
        // a speed power-up under the player's feet is picked up: faster for a while
        h.StepUntil(() => ResourceManager._current.PUPool.GetComponentsInChildren<PUCollision>().Length > 0);
        h.Server.Read(s => { match.PowerUps[0] = (3, Fighter(match, "p1").X, Fighter(match, "p1").Z); return 0; });
        h.StepUntil(() => me.PUPickCount[3] == 1);
        h.StepUntil(() => me.speedMultiplier == 3);
        h.StepUntil(() => me.speedMultiplier == 2);
        // split: a shot fires three shurikens; big: the big projectile's model in hand, the normal one again when it ends
        void Drop(int id, int type) => h.Server.Read(s => { match.PowerUps[id] = (type, Fighter(match, "p1").X, Fighter(match, "p1").Z); return 0; });
        Drop(100, 0);
        h.StepUntil(() => me.PUPickCount[0] == 1);
        h.Step(0.1f);
        B.battleUI.actionButtons[0].ControllerUp(Touch(0, 0));
        h.StepUntil(() => ResourceManager._current.projs["WS001"].Count(p => p.activeInHierarchy) == 3);
        Drop(101, 1);
        h.StepUntil(() => me.roboObj.weapon[1].activeSelf && !me.roboObj.weapon[0].activeSelf);
        h.StepUntil(() => me.roboObj.weapon[0].activeSelf && !me.roboObj.weapon[1].activeSelf);
    }

    [Fact]
    public void RoomChatShowsInTheBattleLog()
    {
        using var h = new GameHarness();
        Fight(h);
        var chat = h.Game.chatControl;
        var said = new GameObject("Said").AddComponent<Text>();
        said.text = "gg, all";
        chat.SendChat(said);
        h.StepUntil(() => B.logTxtMgr.GetComponentsInChildren<LogTextKillController>().Any(l => l.text2.text == ": gg  all"));
        var line = B.logTxtMgr.GetComponentsInChildren<LogTextKillController>().First(l => l.text2.text == ": gg  all");
        Assert.Equal("<color=white>[TEAM] </color>Kai", line.text1.text);
    }

    [Fact]
    public void ExitAndForceKickReturnToTheMenu()
    {
        using var h = new GameHarness();
        var match = Fight(h);
        string id = GameControl.myUserData.id;
        B.ExitGame(false);
        h.StepUntil(() => h.Game.pnlMain.activeSelf && h.Server.Read(s => s.MatchOf(id)) == null);
        Assert.False(B.canvasBattle.activeSelf);
        Assert.Empty(B.players);
        Assert.Equal(0, h.Server.Read(s => s.Accounts[id].Status));
        // the server drops the player: after the alert's OK, the game is back in the menu
        match = h.Server.StartMatchFor(id);
        h.StepUntil(() => BattleController.matchStart && B.canvasBattle.activeInHierarchy);
        h.Server.Push(id, "forcekick", "");
        h.Step(0.5f);
        Tap(h.Game.noticePnl.okBtn);
        h.StepUntil(() => h.Game.pnlMain.activeSelf && !B.inGame && h.Server.Read(s => s.MatchOf(id)) == null);
    }
}
