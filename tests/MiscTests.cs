/*
 * Drives the running game through GameHarness and checks four menu-side behaviours: the screenshot
 * and time-scale keys with the fixed screenshot camera, the stress test that spawns pooled hit
 * effects, the room id popup over the panel stack, and the idle menu background with its rotating
 * banner. GameHarness advances simulated time with Step and StepUntil, and Input.PressKey feeds
 * key presses in between. Each test builds its own harness and disposes it with using, so no game
 * state carries over between tests.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs: the screenshot keys, the debug tools and the room id popup.
public class MiscTests
{
    [Fact]
    public void ScreenshotKeySavesAnImageAndTimeKeysFreezeAndResume()
    {
        using var h = new GameHarness();
        var tool = Object.FindObjectOfType<ScreenShoot>();
        Input.PressKey(KeyCode.S);
        h.Step(0.1f);
        // The stamp may hold only word characters and hyphens, because it becomes part of the file
        // name checked on the next line.
        Assert.Matches(@"^[\w-]+$", tool.dateForSS);
        Assert.True(File.Exists(Path.Combine(h.DataDir, "Screenshot-" + tool.dateForSS + ".png")));
        Input.PressKey(KeyCode.N);
        h.Step(0.1f);
        // N stops game time by setting the time scale to zero; Y, pressed afterwards, restores the
        // normal scale of 1.
        Assert.Equal(0, Time.timeScale);
        Input.PressKey(KeyCode.Y);
        h.Step(0.1f);
        Assert.Equal(1, Time.timeScale);
        // the screenshot camera stays at its height and tilt, with ProCamera2D's offsets set
        var rig = Object.FindObjectOfType<CameraCustomPositionSetForScreenShoot>();
        // The rig is moved to height 0 on purpose: after one step x and z stay at 3 and 7, but y
        // is forced back to 40.
        rig.transform.position = new Vector3(3, 0, 7);
        h.Step(0.1f);
        Assert.Equal(new Vector3(3, 40, 7), rig.transform.position);
        Assert.Equal(60, rig.transform.eulerAngles.x, 3);
        var cam = rig.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>();
        Assert.Equal((-5f, 2f), (cam.OffsetY, cam.OffsetX));
    }

    [Fact]
    public void StressTestSpawnsTheSlidersCountOfHitEffects()
    {
        using var h = new GameHarness();
        // Stress sending needs a connected game client, so the test waits for the connection
        // before it touches the slider.
        h.StepUntil(() => GameClient.isConnected);
        h.Game.slider.value = 5;
        Assert.Equal("5", h.Game.sliderValue.text);
        h.Game.StressSend();
        // Effects are matched against the name of hit effect 9 among the game object's direct
        // children, so the list can also hold inactive ones already parked there; only the active
        // ones are counted.
        var effects = h.Game.transform.Cast<Transform>().Where(t => t.name == ResourceManager._current.hitEffects[9].name).ToList();
        Assert.Equal(5, effects.Count(t => t.gameObject.activeInHierarchy));
        // each effect plays its particles for their duration, then goes back to the pool
        h.Step(7.5f);
        // A 7.5 second wait outlasts the particles, so every effect found must now sit under the
        // pooler, and the pool must be able to hand out effect 9 again.
        Assert.All(effects, t => Assert.Equal(ResourceManager._current.pooler.transform, t.parent));
        Assert.NotNull(ResourceManager._current.GetHitEffect(9));
    }

    [Fact]
    public void RoomIdPopupOpensOverTheMenuAndClosingClearsTheId()
    {
        using var h = new GameHarness();
        h.LoginGuest("Ida");
        h.TapToStart();
        var blur = BlurImageEffectScript._current;
        // The front panel and the current dimming are recorded so that closing is checked to
        // restore them exactly, not to reach some fixed state.
        var front = h.Game.activePanels[0];
        bool dimmed = blur.blackBG.activeSelf;
        h.Game.OpenIDRoomInput();
        h.Step(0.5f);
        Assert.True(h.Game.pnlIdInput.activeInHierarchy);
        Assert.Same(h.Game.pnlIdInput, h.Game.activePanels[0]);
        Assert.True(blur.blackBG.activeSelf);
        var input = CharacterSelectControl._current.roomInput;
        input.text = "1234";
        h.Game.CloseIDRoomInput();
        // Two seconds let the closing transition finish before the panel's active state is
        // checked.
        h.Step(2);
        Assert.False(h.Game.pnlIdInput.activeInHierarchy);
        Assert.Equal("", input.text);
        Assert.Same(front, h.Game.activePanels[0]);
        Assert.Equal(dimmed, blur.blackBG.activeSelf);
    }

    [Fact]
    public void MenuBackgroundScrollsItsIdleLayersAfterAPanelMoveAndTheBannerTurnsEveryFiveSeconds()
    {
        using var h = new GameHarness();
        h.LoginGuest("Jo");
        h.TapToStart();
        // Three seconds let the panel move that follows the start tap finish, since idle scrolling
        // only begins after it.
        h.Step(3);
        var layer = h.Game.BG.parallaxElements[1];
        float before = layer.offset;
        // Layer 0's texture offset acts as a control: it must not move while layer 1 scrolls.
        var still = h.Game.BG.parallaxElements[0].img[0].material.GetTextureOffset("_MainTex");
        h.Step(1);
        Assert.NotEqual(before, layer.offset);
        Assert.True(h.Game.BG.fallingLeaves.GetComponent<ParticleSystem>().forceOverLifetime.enabled); // the leaves drift again
        Assert.Equal(still, h.Game.BG.parallaxElements[0].img[0].material.GetTextureOffset("_MainTex"));
        // the banner on the menu
        var banner = h.Game.pnlMain.GetComponentInChildren<BannerControl>();
        var shown = banner.imgBanner.sprite;
        // The first change only lines the test up with a turn of the banner. The interval is timed
        // from this turn to the next, so a 5 second rotation reads between 4.9 and 5.2 with the
        // frame-sized steps.
        h.StepUntil(() => banner.imgBanner.sprite != shown);
        float turned = Time.time;
        shown = banner.imgBanner.sprite;
        h.StepUntil(() => banner.imgBanner.sprite != shown);
        Assert.InRange(Time.time - turned, 4.9f, 5.2f);
        Assert.True(banner.imgBanner.gameObject.activeInHierarchy);
    }
}
