// Scene data of the battle: the battle canvas and its HUD, the fighter template, the pools, the fighter and map
// prefabs' parts, the bush layers (see SceneZero.cs).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneZero
{
    // the parts of the battle and the fighters that start hidden (see SceneZero.cs)
    static readonly string[] battleHidden =
    {
        "BattleController.canvasBattle", "BattleController.pnlKillScreen", "BattleController.indicatorTemplate",
        "BattleController.firstRankAura", "BattleController.revengeMarker", "BattlePlayerIconControl.cooldown",
        "AttackButtonControlJoystick.CancelAttack", "AttackButtonControlJoystick.joyStickChild",
        "AttackButtonControlJoystick.targetingBullet", "SkillButtonControlJoystick.joyStickChild",
        "SkillButtonControlJoystick.targetingBullet", "JoystickControl.rotationArrow", "KillStreakController.prefab",
        "HPBarControl.emojiHolder", "HPBarControl.nameControl", "HPBarControl.statusDisplayHolder",
        "NameControl.nameTxt", "ParticleControl.endPs", "PetController.anim", "RoboControl.buffFXContainer",
        "RoboControl.pet", "RoboControl.weaponPrefab", "RoboObjectControl.charSkillFx", "RoboObjectControl.slashFx",
        "RoboObjectControl.stepEffect", "RoboObjectControl.wpSkillFx", "ResourceManager.PUPrefab",
        "ResourceManager.enemyHPPrefab", "ResourceManager.playerHPPrefab", "ResourceManager.pointPrefab",
        "ResourceManager.targetingPrefab", "ResourceManager.revengeMarker", "ResourceManager.addStarEffect",
        "ResourceManager.removeStarEffect", "ResourceManager.coinImage", "ResourceManager.crystalImage",
        "ResourceManager.gemImage", "ResourceManager.goldTxt", "ResourceManager.pointTxt",
        "ResourceManager.defaultDashEffect", "BattleController.myRobo", "FirstRankAuraControl.user",
        "RoboControl.moveSystem", "RoboControl.roboObj", "RoboObjectControl.roboCtrl"
    };

    static partial void BattleData(GameControl game)
    {
        var battle = (BattleController)SceneRules.SceneInstance(typeof(BattleController));
        var resources = (ResourceManager)SceneRules.SceneInstance(typeof(ResourceManager));
        Transform canvas = battle.canvasBattle.transform;
        // the HUD lives on the battle canvas
        foreach (Component part in new Component[] { battle.battleUI, battle.timer, battle.pnlBullet.transform, battle.pnlReloadText.transform,
            battle.logTxtMgr, battle.infoTimer, battle.playerIcon, battle.firstRankIndicator, battle.bloodHitScreen, battle.leaderboardControl,
            battle.pnlKillScreen.transform, battle.indicatorTemplate })
            part.transform.SetParent(canvas, false);
        var ui = battle.battleUI;
        ui.actionButtons = Parts<AttackButtonControlJoystick>(ui, "ActionButton", 3);
        for (int i = 0; i < 3; i++)
            ui.actionButtons[i].index = i;
        battle.leaderboardControl.rows = Parts<Text>(battle.leaderboardControl, "Row", 6);
        var cont = battle.pnlKillScreen.GetComponent<ContinueControl>();
        cont.countdownTime = 3;
        // continue: its button and the back action
        cont.continueButton.GetComponent<Button>().onClick.AddPersistentListener(cont.OnContinueButtonClicked);
        battle.pnlKillScreen.GetComponent<BackOperation>().actions.AddPersistentListener(cont.OnContinueButtonClicked);
        // the "Out of Chakra" line blinks twice, then hides
        var warning = battle.pnlReloadText.transform.GetChild(0).GetComponent<BlinkControl>();
        warning.maxBlink = 2;
        warning.alphaMax = 1;
        warning.blinkDelay = 0.2f;
        battle.bushContainer.gameObject.AddComponent<RotateChildrens>(); // the editor's tool turning the placed bushes

        // the battle log: three fixed lines; the kill, streak and chat line templates in hidden pools beside it
        var log = battle.logTxtMgr;
        log.logLength = 5;
        for (int i = 0; i < 3; i++)
            new GameObject("Fixed" + i).transform.SetParent(log.transform, false);
        foreach (var line in new[] { log.killTxt, log.streakTxt, log.chatTxt })
        {
            Transform pool = line.transform.parent;
            pool.gameObject.SetActive(false);
            pool.SetParent(canvas, false);
        }
        game.chatControl.roomChatControl = log;

        var streaks = (KillStreakController)SceneRules.SceneInstance(typeof(KillStreakController));
        streaks.streakText = new[] { "on a killing spree", "dominating", "unstoppable", "godlike", "legendary", "beyond legendary" };
        // (the announcement's hold and transition times are private serialized fields)
        foreach (var (field, value) in new[] { ("duration", 2f), ("transitionDuration", 0.3f) })
            typeof(KillStreakController).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(streaks, value);

        // the fighter template, first child of the fighters' holder
        var fighters = new GameObject("Fighters");
        fighters.transform.SetParent(battle.transform.parent, false);
        var template = new GameObject("Player");
        template.SetActive(false);
        template.transform.SetParent(fighters.transform, false);
        template.AddComponent<RoboControl>();
        resources.playerPrefab = template;
        // the pools: plain active holders
        Transform Holder(string name)
        {
            var holder = new GameObject(name).transform;
            holder.SetParent(resources.transform, false);
            return holder;
        }
        resources.ProjectilePool = Holder("ProjectilePool");
        resources.PUPool = Holder("PUPool");
        resources.PointPool = Holder("PointPool");
        resources.trailPool = Holder("TrailPool");
        resources.pooler = Holder("Pooler").gameObject.AddComponent<ObjectPool>();
        // the aim markers and the fighters' buff and debuff effects, by name
        resources.targeting = new[] { "body", "head", "small", "circle", "sweep", "circleBomb" }
            .Select(n => new GameObject(n) { blank = true, isAsset = true }).ToArray();
        foreach (string n in Enum.GetNames(typeof(BuffType)).Union(Enum.GetNames(typeof(DebuffType))))
        {
            var fx = new GameObject(n) { blank = true };
            fx.transform.SetParent(resources.buffEffectsContainer.transform, false);
            fx.SetActive(false);
        }
        resources.projectileIcons = new[] { new Sprite { name = "shuriken" } };
        // the fighter models: three muzzle points and hand models (normal, big, skill; the normal one shown), the default projectile trail
        foreach (var model in Resources.LoadAll<GameObject>("Prefab/Karakter"))
        {
            var robo = model.GetComponent<RoboObjectControl>();
            if (robo.weapon.Length > 0)
                continue; // the loaded prefab lasts the process: it is given its parts once, not at each scene load
            robo.pucukPos = new Vector3[3];
            robo.weapon = Parts<Transform>(robo, "Weapon", 3).Select(t => t.gameObject).ToArray();
            robo.weapon[1].SetActive(false);
            robo.weapon[2].SetActive(false);
            robo.trails = new[] { new GameObject("DefaultTrail") { blank = true, isAsset = true } };
        }
        // the projectiles: no child projectiles, no skill trails; the shooter and trail are handed over when fired
        foreach (var model in Resources.LoadAll<GameObject>("Special Effect/Projectiles"))
        {
            var shot = model.GetComponent<ProjectileControl>();
            shot.shooterControl = null;
            shot.trail = shot.trailOnSkill = shot.pierceTrail = null;
            shot.normalSize = shot.skillSize = 1;
            foreach (Transform part in model.transform.Cast<Transform>().ToArray())
                UnityEngine.Object.DestroyImmediate(part.gameObject);
        }
        // project settings: one layer per bush, named after its id; the main camera
        for (int i = 0; i < 4; i++)
            LayerMask.SetLayerName(8 + i, i.ToString());
        game.mainCamera.gameObject.tag = "MainCamera";
    }
}
