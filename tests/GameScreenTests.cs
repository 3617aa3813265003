/*
 * Drives the game screen through the scene's text commands and checks its layout, tattoo list,
 * locking, editing tools and gestures. Each test calls Open, which restarts the game and taps
 * btnPlay and item0, then optionally a category and a tattoo button, keeping the scene's GameMode
 * in gm for the asserts. Run returns a status line such as "[game] coins 0 | popup: …", which some
 * tests compare whole.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game screen's jobs.
public class GameScreenTests : GameTest {
    private GameMode gm;

    /// <summary>
    /// A negative category or tattoo skips that tap; a tattoo number names a child of tattooContent
    /// in the list that the category has just filled.
    /// </summary>
    private void Open(int category = -1, int tattoo = -1) {
        Restart();
        gm = scene.gameMode;
        Run("btnPlay");
        Run("item0");
        if (category >= 0) {
            Run("category" + category);
        }
        if (tattoo >= 0) {
            Run("tattooContent/" + tattoo);
        }
    }

    [Fact]
    public void OpeningTheGameScreenSetsItUp() {
        Open();
        // With no category chosen, the category panel sits at y 200 and the tattoo panel at -150;
        // choosing a category swaps these two values.
        Assert.Equal(200, gm.categoryObj.GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal(-150, gm.tattooMainObj.GetComponent<RectTransform>().anchoredPosition.y);
        Assert.False(gm.tattooImage.transform.parent.gameObject.activeSelf || gm.finalObj.activeSelf);
        Assert.True(gm.okBtn.gameObject.activeSelf);
    }

    [Fact]
    public void ACategoryListsItsTattoos() {
        Open(1);
        Assert.Equal(20, gm.tattooContentRect.childCount);
        // Category 1 lists 20 buttons starting at entry 20 of tattooBtnSpriteList, and category 2
        // lists 12 starting at entry 40, so in these two cases each category's sprites start 20
        // entries apart.
        Assert.Same(scene.game.db.tattooBtnSpriteList[20], gm.tattooContentRect.GetChild(0).GetComponent<Button>().image.sprite);
        // Child 0 is hidden for tattoo 0 and shown for tattoo 1; the ad test expects it hidden
        // once a tattoo is unlocked.
        Assert.False(TattooScene.Find("tattooContent/0").transform.GetChild(0).gameObject.activeSelf);
        Assert.True(TattooScene.Find("tattooContent/1").transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(200, gm.tattooMainObj.GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal(-150, gm.categoryObj.GetComponent<RectTransform>().anchoredPosition.y);

        Run("categoryBack");
        Assert.Equal(200, gm.categoryObj.GetComponent<RectTransform>().anchoredPosition.y);
        Run("category2");
        Assert.Equal(12, gm.tattooContentRect.childCount);
        Assert.Same(scene.game.db.tattooBtnSpriteList[40], gm.tattooContentRect.GetChild(0).GetComponent<Image>().sprite);
    }

    [Fact]
    public void TappingAnOpenTattooShowsIt() {
        Open(0, 1);
        var parent = gm.tattooImage.transform.parent;
        Assert.Same(scene.game.db.tattooSpriteList[1], gm.tattooImage.sprite);
        Assert.Equal(Vector3.up * 200, parent.localPosition);
        Assert.Equal(Vector3.one, parent.localScale);
        Assert.Equal(Vector3.zero, parent.localEulerAngles);
        Assert.Equal(1, gm.tattooImage.color.a);
        Assert.True(parent.gameObject.activeSelf && gm.btnSettingObj.activeSelf);
    }

    [Fact]
    public void ALockedTattooOpensAfterAnAd() {
        Open(0, 3);
        // Tapping locked tattoo 3 leaves the ad popup open; Run("") just reports it.
        Assert.Equal("[game] coins 0 | popup: Open new element for viewing ads?", Run(""));
        Run("popupOk");
        Assert.False(Saved().itemLockList[3]);
        Assert.False(TattooScene.Find("tattooContent/3").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(gm.tattooImage.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void AlphaFlipOkAndBack() {
        Open(0, 0);
        Run("btnAlpha");
        Assert.True(gm.alphaSliderObj.activeSelf);
        gm.sliderAlpha.value = 0.4f;
        Assert.Equal(0.4f, gm.tattooImage.color.a);
        Run("btnAlpha");
        Assert.False(gm.alphaSliderObj.activeSelf);

        Assert.Contains("flip 180", Run("btnFlip"));
        Assert.Contains("flip 0", Run("btnFlip"));

        Run("okBtn");
        Assert.False(gm.okBtn.gameObject.activeSelf || gm.btnSettingObj.activeSelf);
        Assert.True(gm.finalObj.activeSelf);
        Assert.Equal(-150, gm.categoryObj.GetComponent<RectTransform>().anchoredPosition.y);

        // Coins set directly on COIN are saved by btnBack, as the reloaded DataSave shows.
        scene.game.COIN.Value = 9;
        Assert.Equal("[menu] coins 9", Run("btnBack"));
        Assert.Equal(9, Saved().coin);
        Assert.False(gm.tattooImage.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void TouchesMoveTurnAndScaleTheTattoo() {
        Open(0, 0);
        var tattoo = gm.tattooImage.transform.parent;
        Run("drag tattoo 540 1160 640 1260");
        Assert.Equal(new Vector3(640, 1260), tattoo.position);

        // Two-finger drags turn and scale the tattoo; these values come from float math, so they
        // are compared to three decimals.
        Run("drag tattoo 440 1160 440 1160 640 1160 440 1460");
        Assert.Equal(90, tattoo.localEulerAngles.z, 3);
        Assert.Equal(2, tattoo.localScale.x);
        Run("drag tattoo 440 1160 440 1160 640 1160 450 1160");
        Assert.Equal(0.2f, tattoo.localScale.x, 3);
    }

    [Fact]
    public void LeavingTheGameScreenDestroysItsSounds() {
        Open(0, 0);
        Run("btnFlip");
        Run("btnAlpha");
        // btnFlip and btnAlpha create the click_game sound; escape destroys it and menu_max but
        // keeps the shared click sound.
        Assert.NotNull(GameObject.Find("click_game"));
        Run("escape");
        Assert.Null(GameObject.Find("click_game"));
        Assert.Null(GameObject.Find("menu_max"));
        Assert.NotNull(GameObject.Find("click"));
    }
}
