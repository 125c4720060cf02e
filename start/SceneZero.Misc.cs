// Scene data of the small jobs: the screenshot tool, the debug stress test, the room id popup (see SceneZero.cs).
using UnityEngine;

public static partial class SceneZero
{
    static partial void MiscData(GameControl game)
    {
        // the screenshot tool on its own object
        var tool = new GameObject("ScreenShoot");
        tool.transform.SetParent(game.transform.parent, false);
        tool.AddComponent<ScreenShoot>();
        // the screenshot camera rig: a camera held at a fixed height and tilt, with ProCamera2D's offsets
        var rig = new GameObject("ScreenShootCamera", typeof(Camera), typeof(Com.LuisPedroFonseca.ProCamera2D.ProCamera2D));
        rig.transform.SetParent(game.transform.parent, false);
        var hold = rig.AddComponent<CameraCustomPositionSetForScreenShoot>();
        hold.yPos = 40;
        hold.xRot = 60;
        hold.offsetZ = -5;
        hold.offsetX = 2;
        // the stress test slider: whole counts up to 20, its value shown as it moves
        game.slider.wholeNumbers = true;
        game.slider.maxValue = 20;
        game.slider.onValueChanged.AddListener(v => game.SliderValueChanged());
        // the room id popup
        Popup(game.pnlIdInput, game.CloseIDRoomInput);
        // the hit effects (the pool's prefabs, indexed up to 20), each ending itself through ParticleControl
        var resources = (ResourceManager)SceneRules.SceneInstance(typeof(ResourceManager));
        for (int i = 0; i <= 20; i++)
        {
            var fx = new GameObject("HitEffect" + i) { blank = true, isAsset = true };
            fx.AddComponent<ParticleControl>();
            resources.hitEffects.Add(fx);
        }
    }
}
