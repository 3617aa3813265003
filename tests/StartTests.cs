/*
 * Checks start-up and the menu. First-run locks are saved and read back on later starts, and
 * categories reported bought through the Android bridge unlock their item ranges. Choose buttons
 * show their children by state. The tests also cover screen changes and the back key, the link
 * buttons, and sound and vibration toggles that hold after a restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The start and the menu's jobs.
public class StartTests : GameTest {
    /// <summary>
    /// The logged bridge call for a category's purchase begins with this prefix; a test appends the
    /// category number and bracket and answers "1" for bought.
    /// </summary>
    private const string Category = "com.nv.mylibrary.Clazz.getVar(com.unity3d.player.UnityPlayer.currentActivity, category";

    [Fact]
    public void FirstStartSavesTheLocksAndASecondStartGetsTheProgressBack() {
        Restart();
        Assert.Equal(0, scene.game.COIN.Value);
        // On a first start the database's default lock list is the one saved.
        Assert.Equal(scene.game.db.tattooIsLockList, Saved().itemLockList);

        scene.game.COIN.Value = 40;
        scene.game.dataSave.itemLockList[2] = false;
        // Going to the choose screen and back saves progress, so after a restart the changed coin
        // and lock hold while the other locks stay.
        Run("btnPlay");
        Run("btnBack2");
        Restart();
        Assert.Equal(40, scene.game.COIN.Value);
        Assert.False(scene.game.dataSave.itemLockList[2]);
        Assert.True(scene.game.dataSave.itemLockList[3]);
    }

    [Fact]
    public void BoughtCategoriesOpenTheirItems() {
        // Category 4 bought opens items 45 to 51 and leaves 40 to 44 locked; adding category 1
        // opens 40 to 51.
        AndroidJavaObject.answers[Category + "4)"] = "1";
        Restart();
        Assert.All(Enumerable.Range(45, 7), i => Assert.False(scene.game.dataSave.itemLockList[i]));
        Assert.All(Enumerable.Range(40, 5), i => Assert.True(scene.game.dataSave.itemLockList[i]));

        AndroidJavaObject.answers[Category + "1)"] = "1";
        Restart();
        Assert.All(Enumerable.Range(40, 12), i => Assert.False(scene.game.dataSave.itemLockList[i]));
    }

    [Fact]
    public void ChooseButtonsShowCostLockAndIcon() {
        Restart();
        Run("btnPlay");
        // Child 0 holds the cost text: item0 shows none of its three children, item2 shows
        // children 0 and 2, and item4 only child 1.
        bool Shown(string path) => TattooScene.Find(path).activeSelf;

        Assert.False(Shown("item0/0") || Shown("item0/1") || Shown("item0/2"));
        Assert.Equal("50", Find<UnityEngine.UI.Text>("item2/0").text);
        Assert.True(Shown("item2/0") && !Shown("item2/1") && Shown("item2/2"));
        Assert.True(!Shown("item4/0") && Shown("item4/1") && !Shown("item4/2"));
    }

    [Fact]
    public void ScreensChangeAndTheBackKeyGoesBack() {
        Restart();
        // Run returns the screen's state text; after btnBack2 the menu shows the coin count, and
        // that count is already saved.
        Assert.StartsWith("[choose]", Run("btnPlay"));
        Run("item2");
        scene.game.COIN.Value = 7;
        Assert.Equal("[menu] coins 7", Run("btnBack2"));
        Assert.Equal(7, Saved().coin);

        Run("btnPlay");
        // Escape from the choose or game screen goes to the menu, and only escape on the menu
        // quits.
        Assert.StartsWith("[menu]", Run("escape"));
        Run("btnPlay");
        Assert.StartsWith("[game]", Run("item0"));
        Assert.StartsWith("[menu]", Run("escape"));
        Assert.False(Engine.quit);
        Run("escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void MoreGamesAndPolicyOpenTheAccountsPages() {
        Restart();
        // Each link button must log an OpenURL call for its page.
        Run("btnMoreGames");
        Run("btnPolicy");
        Assert.Contains("Log: OpenURL market://search?q=pub:JalsaZo", log);
        Assert.Contains("Log: OpenURL https://docs.example/privacy-policy-1", log);
    }

    [Fact]
    public void SoundAndVibrationToggleAndHoldAfterARestart() {
        Restart();
        // The button and the switch toggle the same sound preference and the click source's mute.
        // Vibration ends off, since the switch is pressed twice after the button.
        Run("btnSound");
        Assert.False(Preferences.soundEnabled.Value);
        Assert.True(Find<AudioSource>("click").mute);
        Run("soundSwitch");
        Assert.True(Preferences.soundEnabled.Value);
        Assert.False(Find<AudioSource>("click").mute);
        Run("btnVibro");
        Assert.False(Preferences.vibrationEnabled.Value);
        Run("vibroSwitch");
        Run("vibroSwitch");
        Run("btnSound");

        // After a restart both preferences stay off and the sound system starts muted.
        Restart();
        Assert.False(Preferences.soundEnabled.Value);
        Assert.False(Preferences.vibrationEnabled.Value);
        Assert.True(VSound.mute);
    }
}
