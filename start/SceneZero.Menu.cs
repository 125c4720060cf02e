// Scene data of the title screen and the main menu (see SceneZero.cs).
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneZero
{
    static partial void MenuData(GameControl game)
    {
        // the menu background: two parallax layers with an offset for each of the five screens
        game.BG.parallaxElements = new System.Collections.Generic.List<ParallaxElement>();
        for (int i = 0; i < 2; i++)
            game.BG.parallaxElements.Add(new ParallaxElement { img = Parts<Image>(game.BG, "Layer", 1), screenCoordinates = new[] { 0f, 0.2f, 0.4f, 0.6f, 0.8f }, speedRatio = 1 });
        game.BG.idleSpeed = 0.02f;
        game.BG.gameObject.SetActive(true);
        game.BG.fallingLeavesCoordinates = new[] { 0f, 100f, 200f, 300f, 400f };
        // the fighters' three win and three lose poses
        var resources = (ResourceManager)SceneRules.SceneInstance(typeof(ResourceManager));
        for (int i = 0; i < 3; i++)
        {
            resources.winPoses.Add(new AnimationClip { name = "win" + i });
            resources.losePoses.Add(new AnimationClip { name = "lose" + i });
        }
        // the chat tabs: global, lobby, room, private
        game.chatControl.chatSelectionButtons = Parts<Image>(game.chatControl, "ChatTab", 4);
        // the character panel's tabs: fighters, colours, weapons, pets, emotes
        var characters = game.pnlCharSelect.GetComponent<CharacterSelectControl>();
        characters.tabButtons = Parts<TabButton>(characters, "Tab", 5);
    }
}
