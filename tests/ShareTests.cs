using System.IO;
using UnityEngine;
using Xunit;

// Sharing and saving the picture (the issue "Share and save the picture").
public class ShareTests : GameTest {
    private void OpenFinal() {
        Restart();
        Run("btnPlay");
        Run("item0");
        Run("okBtn");
    }

    private static void AssertPicture(string file) {
        var picture = new Texture2D(1, 1);
        Assert.True(picture.LoadImage(File.ReadAllBytes(file)));
        Assert.Equal(540, picture.width);
        Assert.Equal(960, picture.height);
    }

    [Fact]
    public void ShareWritesThePictureAndSendsItWithTheText() {
        OpenFinal();
        TattooScene.Tap(TattooScene.Find("btnShare"), Vector2.zero);
        TattooScene.Frames(1);
        Assert.Equal(0, scene.game.shareCanvasGroup.alpha);
        TattooScene.Frames(1);
        Assert.Equal(1, scene.game.shareCanvasGroup.alpha);

        var file = Assert.Single(Directory.GetFiles(path, "img_*.png"));
        AssertPicture(file);
        const string text = "Look my tattoo! Do you want the same? In the app Tattoo gun Simulator #jalsazo https://share.example/app";
        Assert.Contains("Log: [android] android.content.Intent.setAction(android.intent.action.SEND)", log);
        Assert.Contains("Log: [android] android.content.Intent.putExtra(android.intent.extra.TEXT, " + text + ")", log);
        Assert.Contains("Log: [android] android.content.Intent.putExtra(android.intent.extra.STREAM, android.net.Uri.parse(file://" + file + "))", log);
        Assert.Contains("Log: [android] android.content.Intent.setType(image/png)", log);
        Assert.Contains("Log: [android] com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", log);
    }

    [Fact]
    public void SaveImageAsksForPermissionOnceAndSaves() {
        OpenFinal();
        Run("btnSaveImage");
        Assert.Single(log, "Log: [permission] WRITE_EXTERNAL_STORAGE granted");
        var file = Assert.Single(Directory.GetFiles(Path.Combine(path, "Tattoo gun Simulator"), "img_*.png"));
        AssertPicture(file);

        File.Delete(file);
        Run("btnSaveImage");
        Assert.Single(log, "Log: [permission] WRITE_EXTERNAL_STORAGE granted");
        Assert.Single(Directory.GetFiles(Path.Combine(path, "Tattoo gun Simulator"), "img_*.png"));
        Assert.Equal(1, scene.game.shareCanvasGroup.alpha);
    }
}
