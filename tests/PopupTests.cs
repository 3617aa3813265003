/*
 * Checks the popup flows from the menu and the choose screen: buying a locked item, being offered
 * an ad for coins when short, unlocking by ad, the menu's ad for coins, and the Russian texts. Ads
 * are reported as watched to the end, so each OK on an ad popup completes its reward.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

// Buying items, unlocking by ad and coins for ads.
public class PopupTests : GameTest {
    [Fact]
    public void AnOpenItemGoesToTheGame() {
        Restart();
        Run("btnPlay");
        Assert.StartsWith("[game]", Run("item0"));
    }

    [Fact]
    public void ALockedItemIsBoughtWithItsCostOnly() {
        Restart();
        scene.game.COIN.Value = 100;
        Run("btnPlay");
        // Item 2 costs 50; closing the popup keeps both the coins and the lock.
        Assert.EndsWith("popup: Buy the selected item for <b>50</b> coins?", Run("item2"));
        Assert.Equal("[choose] coins 100", Run("popupClose"));
        Assert.True(scene.game.dataSave.itemLockList[2]);

        Run("item2");
        Assert.Equal("[choose] coins 50", Run("popupOk"));
        Assert.Equal(50, Saved().coin);
        Assert.False(Saved().itemLockList[2]);
        Assert.False(TattooScene.Find("item2/0").activeSelf);

        // Item 3 costs 30, taking 50 coins down to 20, and the bought item 2 now opens the game.
        Run("item3");
        Assert.Equal("[choose] coins 20", Run("popupOk"));
        Assert.False(Saved().itemLockList[3]);
        Assert.StartsWith("[game]", Run("item2"));
    }

    [Fact]
    public void AnItemTooDearOffersAnAdForCoins() {
        Restart();
        Run("btnPlay");
        Assert.EndsWith("popup: Not enough <b>50</b> coins. View ads and get <b>50</b> coins?", Run("item2"));
        // When short of coins, the ad adds 50 coins but leaves item 2 locked.
        Assert.Equal("[choose] coins 50", Run("popupOk"));
        Assert.Contains("Log: [ads] rewardedVideo", log);
        Assert.Equal(50, Saved().coin);
        Assert.True(Saved().itemLockList[2]);
    }

    [Fact]
    public void AnAdOnlyItemOpensAfterTheAd() {
        Restart();
        Run("btnPlay");
        Assert.EndsWith("popup: Open new element for viewing ads?", Run("item4"));
        Assert.Equal("[choose] coins 0", Run("popupOk"));
        Assert.False(Saved().itemLockList[4]);
    }

    [Fact]
    public void ShowAdsGivesCoins() {
        Restart();
        Assert.EndsWith("popup: View ads and get <b>50</b> coins?", Run("btnShowAds"));
        Assert.Equal("[menu] coins 50", Run("popupOk"));
        Assert.Equal(50, Saved().coin);
    }

    [Fact]
    public void ThePopupSpeaksRussian() {
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        Restart();
        Assert.EndsWith("popup: Посмотреть рекламу и получить <b>50</b> монет?", Run("btnShowAds"));
        // The first argument of init picks the message (1 not enough coins, 2 buy, 3 unlock by
        // ad), and the second is the cost shown.
        scene.popup.init(1, 30);
        Assert.Equal("Не хватает <b>30</b> монет.\nПосмотреть рекламу и получить <b>50</b> монет?", scene.popup.messageText.text);
        scene.popup.init(2, 30);
        Assert.Equal("Купить выбранный элемент за <b>30</b> монет?", scene.popup.messageText.text);
        scene.popup.init(3);
        Assert.Equal("Открыть новый элемент за просмотр рекламы?", scene.popup.messageText.text);
    }
}
