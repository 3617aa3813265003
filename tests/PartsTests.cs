/*
 * Checks the scene's smaller components, each test on a scene that the constructor builds fresh
 * with Restart. Covered are the on-screen log, the loading indicator, the scroll buttons, a shaped
 * button, touch pads and gestures, localization, the camera and light switches, sounds, the banner
 * and the cheat button. Tests drive them through scene commands or by setting fields, then read
 * the results after frames run.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The other parts of the scene.
public class PartsTests : GameTest {
    public PartsTests() {
        Restart();
    }

    [Fact]
    public void VLogKeepsTheLog() {
        var vlog = Find<VLog>("log");
        Debug.LogWarning("careful");
        Debug.LogError("broken");
        // Warnings and errors are appended in their own colours, each on a new line.
        Assert.EndsWith("\n<color=#FFFF88>careful</color>\n<color=#FF3333>broken</color>", vlog.text.text);
        Debug.Log(new string('x', 5000));
        // A 5000-character message leaves the text at exactly 4000 characters, so VLog caps its
        // length.
        Assert.Equal(4000, vlog.text.text.Length);
        Assert.InRange(int.Parse(vlog.fpsText.text), 28, 30);

        // logBtn toggles the panel's canvas group between shown at alpha 1 and hidden at alpha 0.
        Run("logBtn");
        Assert.Equal(1, vlog.canvasGroup.alpha);
        Run("logBtn");
        Assert.Equal(0, vlog.canvasGroup.alpha);
        Run("cleanBtn");
        Assert.Equal("", vlog.text.text);
        vlog.slider.value = 1;
        Assert.Equal(45, vlog.text.fontSize);

        // With isDestroy set, switching the object off and on and then letting the scene run
        // destroys VLog; Assert.False(vlog) relies on a destroyed object converting to false.
        vlog.isDestroy = true;
        vlog.gameObject.SetActive(false);
        vlog.gameObject.SetActive(true);
        Run("");
        Assert.False(vlog);
    }

    [Fact]
    public void LoadIndicatorTurnsAndFillsWhileEnabled() {
        var indicator = Find<LoadIndicator>("loading");
        TattooScene.Frames(15);
        // After 15 frames the first circle is still empty and the second about half full; 30 more
        // frames bring the first to about half.
        Assert.Equal(0, indicator.circleL[0].fillAmount);
        Assert.InRange(indicator.circleL[1].fillAmount, 0.4f, 0.6f);
        var angle = indicator.indicatorTrans.localEulerAngles.z;
        TattooScene.Frames(1);
        Assert.NotEqual(angle, indicator.indicatorTrans.localEulerAngles.z);
        TattooScene.Frames(30);
        Assert.InRange(indicator.circleL[0].fillAmount, 0.4f, 0.6f);

        // Disabling stops the turning and resets both fills to zero.
        indicator.gameObject.SetActive(false);
        angle = indicator.indicatorTrans.localEulerAngles.z;
        TattooScene.Frames(90);
        Assert.Equal(angle, indicator.indicatorTrans.localEulerAngles.z);
        Assert.Equal(0, indicator.circleL[0].fillAmount + indicator.circleL[1].fillAmount);
    }

    [Fact]
    public void ScrollButtonsMoveTheListAPageAtATime() {
        Run("btnPlay");
        var content = Find<RectTransform>("chooseContent");
        Button left = Find<Button>("btnLeft"), right = Find<Button>("btnRight");
        Assert.False(left.interactable);
        Assert.True(right.interactable);

        Run("btnRight");
        // Each press moves the content by one 840-unit page; at -1680 the right button turns off,
        // so two presses reach the last position.
        Assert.Equal(-840, content.anchoredPosition.x, 2);
        Assert.True(left.interactable && right.interactable);
        Assert.True(VSound.IsPlaying("swoosh_rt"));
        Run("btnRight");
        Assert.Equal(-1680, content.anchoredPosition.x, 2);
        Assert.False(right.interactable);
        Run("btnLeft");
        Assert.Equal(-840, content.anchoredPosition.x, 2);
        Assert.True(VSound.IsPlaying("swoosh_lf"));
    }

    [Fact]
    public void AShapedButtonTakesTapsOnOpaquePixelsOnly() {
        var image = Find<Image>("shapeBtn");
        var clicks = 0;
        Find<Button>("shapeBtn").onClick.AddListener(() => clicks++);
        var texture = new Texture2D(4, 4);
        // SetPixels fills rows from the bottom, so i % 4 is the column: columns 0 and 1 are opaque
        // and columns 2 and 3 transparent. For example, i = 5 is column 1 with alpha 1, and i = 6
        // is column 2 with alpha 0.
        texture.SetPixels(Enumerable.Range(0, 16).Select(i => new Color(1, 1, 1, i % 4 < 2 ? 1 : 0)).ToArray());
        image.sprite = Sprite.Create(texture, new Rect(0, 0, 4, 4), Vector2.zero);
        image.sprite.border = new Vector4(1, 1, 1, 1);

        Run("shapeBtn 630 660");
        Assert.Equal(0, clicks);
        Run("shapeBtn 450 660");
        Assert.Equal(1, clicks);
        image.type = Image.Type.Sliced;
        Run("shapeBtn 639.5 660");
        Assert.Equal(1, clicks);
        Run("shapeBtn 445 660");
        Assert.Equal(2, clicks);
    }

    [Fact]
    public void TouchPadMeasuresTheDrag() {
        var pad = Find<TouchPad>("touchPad");
        Run("drag touchPad 240 560 300 620");
        Assert.Equal(Vector3.zero, pad.downPointV3.Value);
        Assert.Equal(new Vector3(60, 60), pad.dragPointV3.Value);
        Assert.Equal(new Vector3(60, 60), pad.deltaDragV3.Value);
        Assert.Equal(new Vector3(60, 60), pad.upPointV3.Value);
        Assert.Equal(new Vector3(60, 60), pad.deltaV3.Value);
        Assert.Equal(5 / 30f, pad.timeDrag.Value, 4);
    }

    [Fact]
    public void VGestureOldMovesAndTurnsItsTarget() {
        var target = Find<VGestureOld>("gestureOld").targetRect;
        Run("drag gestureOld 840 560 900 600");
        Assert.Equal(new Vector3(60, 40), target.localPosition);
        Run("drag gestureOld 800 560 800 560 900 560 800 660");
        Assert.Equal(90, target.localEulerAngles.z, 3);
        // All four points of this drag lie on y = 560, and the angle stays at the earlier 90.
        Run("drag gestureOld 800 560 850 560 900 560 950 560");
        Assert.Equal(90, target.localEulerAngles.z, 3);
    }

    [Fact]
    public void LocalizeTextShowsRussianUnderRussian() {
        Assert.Equal("Tattoo gun Simulator", Find<Text>("title").text);
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        // The culture is read when the scene is built, so the test restarts after switching it.
        Restart();
        Assert.Equal("Татуировки\nСимулятор", Find<Text>("title").text);
    }

    [Fact]
    public void CameraAndLightSwitchesTurnEachOtherOff() {
        Image camera = Find<Image>("cameraSwitch"), light = Find<Image>("lightSwitch");
        var sprites = Find<VButtonSwitch>("cameraSwitch").spriteList;
        Assert.Same(sprites[0], camera.sprite);
        Run("cameraSwitch");
        Assert.True(Preferences.cameraEnabled.Value);
        Assert.False(Preferences.lightEnabled.Value);
        Assert.Same(sprites[1], camera.sprite);
        // Turning one switch on turns the other off; the light icon has red 0.5 while off and red
        // 1 while on.
        Assert.Equal(0.5f, light.color.r);
        Run("lightSwitch");
        Assert.False(Preferences.cameraEnabled.Value);
        Assert.Same(sprites[0], camera.sprite);
        Assert.Equal(1, light.color.r);
    }

    [Fact]
    public void VSoundPlaysStopsAndKeepsItsVolume() {
        VSound.Play("click_game");
        VSound.Play("click_game");
        // Playing a name twice reuses its one VSound object.
        Assert.Single(Object.FindObjectsOfType<VSound>(), s => s.name == "click_game");
        VSound.Pause("click_game");
        Assert.False(VSound.IsPlaying("click_game"));
        VSound.Play("menu_max", true);
        VSound.PlayLoop("menu_min");
        Assert.True(Find<AudioSource>("menu_max").loop && Find<AudioSource>("menu_min").loop);
        VSound.Stop("menu_max");
        Assert.False(VSound.IsPlaying("menu_max"));

        VSound.volume = 0.3f;
        // Setting volume stores it in PlayerPrefs under soundvolume and applies it to every
        // AudioSource.
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("soundvolume"));
        Assert.All(Object.FindObjectsOfType<AudioSource>(), s => Assert.Equal(0.3f, s.volume));

        VSound.Tap();
        VSound.StopAllSounds();
        // StopAllSounds leaves the click started by Tap playing, and DestroyAllSounds followed by
        // a scene run leaves only the click object.
        Assert.True(VSound.IsPlaying("click"));
        Assert.False(VSound.IsPlaying("menu_min"));
        VSound.DestroyAllSounds();
        Run("");
        Assert.Equal(new[] { "click" }, Object.FindObjectsOfType<VSound>().Select(s => s.name));
    }

    [Fact]
    public void TheBannerIsGoneAfterTheStart() {
        Assert.Null(GameObject.Find("banner"));
    }

    [Fact]
    public void HoldingTheCheatButtonFiveSecondsOpensEverything() {
        // A 4-second hold plus a scene run leaves some items locked; after a restart, a 5-second
        // hold unlocks all of them.
        Run("hold cheatBtn 4");
        Run("");
        Assert.Contains(true, scene.game.dataSave.itemLockList);
        Restart();
        Run("hold cheatBtn 5");
        Assert.DoesNotContain(true, scene.game.dataSave.itemLockList);
    }
}
