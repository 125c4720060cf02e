// Scene data of the title screen and the main menu (see SceneZero.cs).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneZero
{
    // the parts of the title, the menu, the alert and the name dialog that start hidden (see SceneZero.cs)
    static readonly string[] menuHidden =
    {
        "GameControl.ProfilePnl", "GameControl.backPanel", "GameControl.statPanel",
        "GameControl.imgLoadingTapToStart", "GameControl.loadingOverlay", "GameControl.loginBtns",
        "GameControl.txtTapToStart", "GameControl.noticePnl", "GameControl.usernamePnl", "GameControl.pnlConnecting",
        "GameControl.pnlMain", "GameControl.blockEverythingPnl", "GameControl.pnlSetting", "NoticeControl.noBtn",
        "LoadingControl.left", "LoadingControl.right", "BlurImageEffectScript.blackBG",
        "BlurImageEffectScript.secondCam", "BlurImageEffectScript.spotlightBG"
    };

    static partial void MenuData(GameControl game)
    {
        // the menu background: two parallax layers with an offset for each of the five screens
        game.BG.parallaxElements = new System.Collections.Generic.List<ParallaxElement>();
        // each layer with a material of its own, its texture offset scrolled apart from the others
        for (int i = 0; i < 2; i++)
        {
            var layer = Parts<Image>(game.BG, "Layer", 1);
            layer[0].material = new Material { name = "Layer" + i };
            game.BG.parallaxElements.Add(new ParallaxElement { img = layer, screenCoordinates = new[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f }, speedRatio = 1 });
        }
        game.BG.idleSpeed = 0.02f;
        game.BG.fallingLeavesCoordinates = new[] { 0f, 100f, 200f, 300f, 400f };
        // the falling leaves drift while the menu is idle
        var leaves = game.BG.fallingLeaves.GetComponent<ParticleSystem>().forceOverLifetime;
        leaves.enabled = true;
        // the fighters' three win and three lose poses
        var resources = (ResourceManager)SceneRules.SceneInstance(typeof(ResourceManager));
        for (int i = 0; i < 3; i++)
        {
            resources.winPoses.Add(new AnimationClip { name = "win" + i });
            resources.losePoses.Add(new AnimationClip { name = "lose" + i });
        }
        // the alert: OK and No close it, Escape answers No (or OK when alone); the name dialog: Escape closes it. Their
        // window (child 0) fades out and hides the dialog with it
        game.noticePnl.okBtn.GetComponent<Button>().onClick.AddPersistentListener(game.noticePnl.StartClosePanel);
        game.noticePnl.noBtn.GetComponent<Button>().onClick.AddPersistentListener(game.noticePnl.StartClosePanel);
        game.noticePnl.GetComponent<BackOperation>().actions.AddPersistentListener(game.NoticeConfirmation);
        game.usernamePnl.GetComponent<BackOperation>().actions.AddPersistentListener(game.usernamePnl.StartClosePanel);
        FadeOut(game.noticePnl.transform.GetChild(0).gameObject).disableParentInstead = true;
        FadeOut(game.usernamePnl.transform.GetChild(0).gameObject).disableParentInstead = true;
        // the main menu: Escape asks to quit; it fades out when a full screen (characters, shop, missions, lobby) opens
        Popup(game.pnlMain, game.ExitGameConfirmation);
        // the menu's banner, changing every 5 s
        var banner = new GameObject("Banner").AddComponent<BannerControl>();
        banner.transform.SetParent(game.pnlMain.transform, false);
        banner.imgBanner = banner.gameObject.AddComponent<Image>();
        banner.banners = Enumerable.Range(0, 3).Select(i => new Sprite { name = "Banner" + i }).ToList();
        banner.imgBanner.sprite = banner.banners[0];
        // the chat tabs: global, lobby, room, private
        game.chatControl.chatSelectionButtons = Parts<Image>(game.chatControl, "ChatTab", 4);
        // the character panel's tabs: fighters, colours, weapons, pets, emotes
        var characters = game.pnlCharSelect.GetComponent<CharacterSelectControl>();
        characters.tabButtons = Parts<TabButton>(characters, "Tab", 5);
    }
}
