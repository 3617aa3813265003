/*
 * Checks the share and save-image buttons on the final screen, which is reached by restarting,
 * pressing play, picking the first item and confirming. Both buttons write a PNG whose pixel size
 * matches the canvas rect. Sharing must build an Android send intent with text and file, and
 * saving asks for storage permission once.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Sharing and saving the picture.
public class ShareTests : GameTest {
    private void OpenFinal() {
        Restart();
        Run("btnPlay");
        Run("item0");
        Run("okBtn");
    }

    /// <summary>
    /// The image is decoded from the file and its pixel size checked, with 540 by 960 as the
    /// default at the canvas's unscaled size.
    /// </summary>
    private static void AssertPicture(string file, int width = 540, int height = 960) {
        var picture = new Texture2D(1, 1);
        Assert.True(picture.LoadImage(File.ReadAllBytes(file)));
        Assert.Equal(width, picture.width);
        Assert.Equal(height, picture.height);
    }

    [Fact]
    public void ShareWritesThePictureAndSendsItWithTheText() {
        OpenFinal();
        // The activity's package name is answered so the file provider authority in the intent can
        // be checked as that name plus ".fileprovider".
        AndroidJavaObject.answers["com.unity3d.player.UnityPlayer.currentActivity.getPackageName()"] = "com.tattoo";
        TattooScene.Tap(TattooScene.Find("btnShare"), Vector2.zero);
        // The share panel's alpha is 0 in the frame after the tap and back to 1 in the next.
        TattooScene.Frames(1);
        Assert.Equal(0, scene.game.shareCanvasGroup.alpha);
        TattooScene.Frames(1);
        Assert.Equal(1, scene.game.shareCanvasGroup.alpha);

        // Exactly one img_*.png must be written to the data path, and the intent must carry both
        // the share text and that file's URI.
        var file = Assert.Single(Directory.GetFiles(path, "img_*.png"));
        AssertPicture(file);
        const string text = "Look my tattoo! Do you want the same? In the app Tattoo gun Simulator #jalsazo https://share.example/app";
        Assert.Contains("Log: [android] android.content.Intent.setAction(android.intent.action.SEND)", log);
        Assert.Contains("Log: [android] android.content.Intent.putExtra(android.intent.extra.TEXT, " + text + ")", log);
        Assert.Contains("Log: [android] android.content.Intent.putExtra(android.intent.extra.STREAM, androidx.core.content.FileProvider.getUriForFile(" +
                        "com.unity3d.player.UnityPlayer.currentActivity, com.tattoo.fileprovider, java.io.File(" + file + ")))", log);
        Assert.Contains("Log: [android] android.content.Intent.setType(image/png)", log);
        // Flag 1 is Android's grant-read-URI-permission flag, which lets the receiving app open
        // the file.
        Assert.Contains("Log: [android] android.content.Intent.addFlags(1)", log);
        Assert.Contains("Log: [android] com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", log);
    }

    [Fact]
    public void SaveImageAsksForPermissionOnceAndSaves() {
        OpenFinal();
        Run("btnSaveImage");
        // The first save logs a single permission grant and writes into a subfolder of the data
        // path.
        Assert.Single(log, "Log: [permission] WRITE_EXTERNAL_STORAGE granted");
        var file = Assert.Single(Directory.GetFiles(Path.Combine(path, "Tattoo gun Simulator"), "img_*.png"));
        AssertPicture(file);

        File.Delete(file);
        // A second save must not ask again: the grant is still logged once and the panel stays
        // shown.
        Run("btnSaveImage");
        Assert.Single(log, "Log: [permission] WRITE_EXTERNAL_STORAGE granted");
        Assert.Single(Directory.GetFiles(Path.Combine(path, "Tattoo gun Simulator"), "img_*.png"));
        Assert.Equal(1, scene.game.shareCanvasGroup.alpha);

        // A canvas scaler's scale on a smaller screen: the picture is the rect's size in pixels.
        Directory.Delete(Path.Combine(path, "Tattoo gun Simulator"), true);
        // Halving the canvas scale halves the picture to 270 by 480.
        TattooScene.Find("Canvas").transform.localScale = new Vector3(0.5f, 0.5f, 1);
        Run("btnSaveImage");
        AssertPicture(Assert.Single(Directory.GetFiles(Path.Combine(path, "Tattoo gun Simulator"), "img_*.png")), 270, 480);
    }
}
