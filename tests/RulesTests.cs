/*
 * Checks game rules that need no scene. It covers the PlayerPrefs save and load round trip, the
 * VUtils string, time, shuffle and object helpers, language lookup by the current culture, and the
 * Preferences flags with their PlayerPrefs keys.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's own rules that need no scene.
public class RulesTests : GameTest {
    [Fact]
    public void PlayerPrefsSerializerRoundTripsTheProgress() {
        PlayerPrefsSerializer.Save("data", new DataSave { coin = 70, itemLockList = new List<bool> { true, false } });

        // A saved key loads back with the same coin count and lock list, and a key that was never
        // saved loads as null.
        var loaded = (DataSave) PlayerPrefsSerializer.Load("data");
        Assert.Equal(70, loaded.coin);
        Assert.Equal(new[] { true, false }, loaded.itemLockList);
        Assert.Null(PlayerPrefsSerializer.Load<DataSave>("never"));
    }

    [Fact]
    public void VUtilsParsesStringsAndTimes() {
        // The default separator trims the spaces around each piece, while a given separator keeps
        // inner spaces, so "a b" stays whole.
        Assert.Equal(new[] { "a", "bc", "d" }, VUtils.parseString("a|  bc| d"));
        Assert.Equal(new[] { "a b", "c" }, VUtils.parseString("a b;c", ";"));
        // With 0 fields, 65.4 gives the whole seconds "65". The default gives "01:05". With 2
        // fields, 65.5 adds a third field, "50".
        Assert.Equal("65", VUtils.timeString(65.4f, 0));
        Assert.Equal("01:05", VUtils.timeString(65.4f));
        Assert.Equal("01:05:50", VUtils.timeString(65.5f, 2));

        // Shuffling must only reorder: sorting the result gives back 0 to 19, so nothing is lost
        // or repeated.
        var list = Enumerable.Range(0, 20).ToList();
        VUtils.mixList(list);
        Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(x => x));
    }

    [Fact]
    public void VUtilsSpawnsFindsAndDestroysChildren() {
        var parent = new GameObject("parent");
        parent.transform.localPosition = new Vector3(10, 20);
        var original = new GameObject("item");
        new GameObject("inner").transform.SetParent(original.transform);

        // With the flag true the point is local to the parent. With it false, (1,2) is a world
        // point, so under a parent at (10,20) the local position becomes (-9,-18).
        var local = VUtils.spawnObj(original, parent.transform, new Vector3(1, 2), Vector3.one * 2, true);
        var world = VUtils.spawnObj(original, parent.transform, new Vector3(1, 2), Vector3.one, false);
        Assert.Equal(new Vector3(1, 2), local.transform.localPosition);
        Assert.Equal(new Vector3(2, 2, 2), local.transform.localScale);
        Assert.Equal(new Vector3(-9, -18), world.transform.localPosition);
        Assert.Same(parent.transform, world.transform.parent);

        // An inactive child is still found by name, and a missing name gives null.
        VUtils.findChildObj(local.transform, "inner").SetActive(false);
        Assert.Equal("inner", VUtils.findChildObj(local.transform, "inner").name);
        Assert.Null(VUtils.findChildObj(local.transform, "none"));

        // Every child but the one passed is destroyed, and the count is read a frame later because
        // Unity's Destroy takes effect at the end of the frame.
        VUtils.destroyAllChild(parent.transform, world);
        Engine.Frame();
        Assert.Equal(1, parent.transform.childCount);
        Assert.Same(world.transform, parent.transform.GetChild(0));
    }

    [Fact]
    public void LanguageControllerFollowsTheSystemLanguage() {
        // An unknown key comes back as the key itself, and switching the current culture to
        // Russian switches the text.
        Assert.Equal("In the app", LanguageController.GetString("inapp"));
        Assert.Equal("no_such_key", LanguageController.GetString("no_such_key"));
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        Assert.Equal("В приложении", LanguageController.GetString("inapp"));
    }

    [Fact]
    public void PreferencesKeepCameraAndLightApartAndSaved() {
        // Camera and light exclude each other: turning one on turns the other off. Each change is
        // written to PlayerPrefs at once, as the reads with opposite defaults show.
        Preferences.cameraEnabled.Value = true;
        Assert.False(Preferences.lightEnabled.Value);
        Preferences.lightEnabled.Value = true;
        Assert.False(Preferences.cameraEnabled.Value);
        Preferences.soundEnabled.Value = false;
        Preferences.vibrationEnabled.Value = false;

        Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("VibrationEnabled", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("CameraEnabled", 1));
        Assert.Equal(1, PlayerPrefs.GetInt("LightEnabled", 0));
    }
}
