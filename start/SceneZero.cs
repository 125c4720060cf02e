// The start plays Unity's part for scene 0: with no scene file, it builds the scene's objects, sets the few values
// the inspector held (marked "scene data"), fills every other serialized field by the engine's scene rules, and
// activates the scene.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class StartSettings
{
    public string Host = "127.0.0.1";
    public int Port = 9050;
}

public static partial class SceneZero
{
    // Scene data by area, each in its own file (SceneZero.<Area>.cs): the values the inspector held that the rules
    // can't size, as little as the jobs need. They run after the fill, before the scene is activated. Each area's list
    // of the parts that start hidden (what the game shows and hides itself, its templates and prefabs) is read before
    // the fill.
    static partial void MenuData(GameControl game);
    static partial void CustomiseData(GameControl game);
    static partial void ShopData(GameControl game);
    static partial void RewardsData(GameControl game);
    static partial void SocialData(GameControl game);
    static partial void BattleData(GameControl game);
    static partial void SummaryData(GameControl game);
    static partial void MiscData(GameControl game);

    public static void Build(StartSettings settings)
    {
        Engine.SceneLoader = index => Build(settings);
        SceneRules.StartHidden.UnionWith(new[] { menuHidden, customiseHidden, shopHidden, rewardsHidden, socialHidden, battleHidden,
            summaryHidden }.SelectMany(names => names));
        var root = new GameObject("Scene 0", typeof(Canvas)); // scene data: the UI canvas at the root
        root.SetActive(false);
        // each component the game reaches through its own static instance; the client comes from the network prefab
        foreach (Type t in typeof(GameControl).Assembly.GetTypes().Where(SceneRules.IsSingleton))
        {
            if (t == typeof(GameClient) || t == typeof(CharacterSelectControl))
                continue;
            var go = new GameObject(t.Name);
            go.transform.SetParent(root.transform, false);
            go.AddComponent(t);
        }
        var game = (GameControl)SceneRules.SceneInstance(typeof(GameControl));
        game.gameObject.AddComponent<AchievementCollectCoinScript>();

        // scene data: the network prefab with the server settings
        var prefab = new GameObject("Network") { isAsset = true };
        game.networkPrefab = prefab.AddComponent<GameClient>();
        game.networkPrefab.serverConnection = ServerConnectionType.Local;
        game.networkPrefab.localUrl = settings.Host;
        game.networkPrefab.serverPort = settings.Port;

        SceneRules.Fill(game);
        // scene data: CharacterSelectControl._current lives on the character panel
        SceneRules.Fill(game.pnlCharSelect.AddComponent<CharacterSelectControl>());
        foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
            SceneRules.Fill(c);
        MenuData(game);
        CustomiseData(game);
        ShopData(game);
        RewardsData(game);
        SocialData(game);
        BattleData(game);
        SummaryData(game);
        MiscData(game);
        root.SetActive(true);
    }

    /// <summary>Scene data helper: n blank inactive children of owner carrying T, as a scene's list of parts.</summary>
    public static T[] Parts<T>(Component owner, string name, int n) where T : Component
    {
        var parts = new T[n];
        for (int i = 0; i < n; i++)
            parts[i] = SceneRules.BlankChild(owner.gameObject, name + i).GetComponent<T>();
        return parts;
    }

    /// <summary>
    /// Scene data helper: a panel the game puts first in activePanels gets its back action (the inspector's calls on
    /// its BackOperation, run by Escape, the back button and CloseToMain) and the fade that hides it when it closes.
    /// </summary>
    static void Popup(GameObject panel, params UnityAction[] back)
    {
        foreach (UnityAction call in back)
            panel.GetComponent<BackOperation>().actions.AddPersistentListener(call);
        FadeOut(panel);
    }

    /// <summary>Scene data helper: the close animation of a part the game closes: a fade, then hidden.</summary>
    static ImageCloseAnimation FadeOut(GameObject part)
    {
        var close = part.GetComponent<ImageCloseAnimation>();
        close.animationType = ImageAnimationType.fadein;
        close.animationTime = 0.3f;
        return close;
    }

    /// <summary>Scene data helper: a badge's attention loop (wiggle, or blink between alpha 0.3 and 1).</summary>
    static void Badge(GameObject badge, NotificationType type)
    {
        var loop = badge.GetComponent<NotificationControl>();
        loop.type = type;
        loop.image = badge;
        loop.alphaMin = 0.3f;
        loop.blinkDelay = 0.3f;
    }

    /// <summary>Scene data helper: a rank badge's seven stars on an arc.</summary>
    static void RankStars(RankBadgeControl badge)
    {
        badge.stars = Parts<Transform>(badge.starParent.transform, "Star", 7).Select(t => t.gameObject).ToArray();
    }
}
