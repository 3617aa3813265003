/*
 * Checks photo mode, which Open reaches through btnPlay and photoBtn on a restarted game. The
 * tests follow the camera preview, taking a photo, switching between cameras, picking a gallery
 * image and turning it, and moving on to the game.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Photo mode's jobs.
public class PhotoTests : GameTest {
    private VWebCamera camera;
    private PhotoMode photo;

    private void Open() {
        Restart();
        camera = scene.game.webCamera2;
        Run("btnPlay");
        Run("photoBtn");
        photo = Find<PhotoMode>("photo");
    }

    [Fact]
    public void OpeningPhotoModePlaysTheCamera() {
        Open();
        // Opening asks for the camera permission, which is granted, and then plays the webcam into
        // rawImage at the 640 by 480 aspect.
        Assert.Contains("Log: [permission] CAMERA granted", log);
        Assert.True(camera.isPlaying.Value && ((WebCamTexture) camera.rawImage.texture).isPlaying);
        Assert.False(photo.okBtn.gameObject.activeSelf);
        Assert.True(photo.switchCamBtn.gameObject.activeSelf);
        Assert.Equal(640 / 480f, camera.GetComponent<AspectRatioFitter>().aspectRatio);
    }

    [Fact]
    public void TheCameraButtonTakesAPhotoAndGoesBackToTheCamera() {
        Open();
        var texture = (WebCamTexture) camera.rawImage.texture;
        TattooScene.Tap(photo.cameraBtn.gameObject, Vector2.zero);
        // During the tap the choose panel is at alpha 0; one more scene run restores it and shows
        // the taken picture as a 1080 by 1920 frame, with the camera stopped.
        Assert.Equal(0, scene.game.chooseCanvasGroup.alpha);
        Run("");
        Assert.Equal(1, scene.game.chooseCanvasGroup.alpha);
        Assert.True(photo.frame.gameObject.activeSelf);
        Assert.Equal(new Rect(0, 0, 1080, 1920), photo.frame.sprite.rect);
        Assert.Equal(Color.black, photo.frame.sprite.texture.GetPixel(5, 5));
        Assert.False(texture.isPlaying || camera.isPlaying.Value || camera.gameObject.activeSelf);
        Assert.True(photo.okBtn.gameObject.activeSelf);

        // A second cameraBtn press discards the photo and restarts the camera.
        Run("cameraBtn");
        Assert.True(camera.isPlaying.Value && camera.gameObject.activeSelf);
        Assert.False(photo.frame.gameObject.activeSelf);
    }

    [Fact]
    public void TheSwitchButtonTurnsToTheFrontCameraAndBack() {
        Open();
        Run("switchCamBtn");
        var texture = (WebCamTexture) camera.rawImage.texture;
        Assert.True(camera.ifFrontCam);
        Assert.Equal("front", texture.deviceName);
        Assert.True(texture.isPlaying);
        Run("switchCamBtn");
        Assert.False(camera.ifFrontCam);
        Assert.Equal("back", texture.deviceName);
    }

    [Fact]
    public void TheGalleryGivesItsNewestImageAndRotationTurnsIt() {
        Open();
        // With no Gallery folder, the first press picks nothing, so the frame stays hidden and the
        // camera keeps playing.
        Run("galleryBtn");
        Assert.Contains("Log: [permission] READ_EXTERNAL_STORAGE granted", log);
        Assert.False(photo.frame.gameObject.activeSelf);
        Assert.True(camera.isPlaying.Value);

        // The two images have different write times; the newer 30 by 20 one is chosen, whatever
        // the file names.
        Directory.CreateDirectory(Path.Combine(path, "Gallery"));
        File.WriteAllBytes(Path.Combine(path, "Gallery", "old.png"), new Texture2D(10, 10).EncodeToPNG());
        File.SetLastWriteTimeUtc(Path.Combine(path, "Gallery", "old.png"), new System.DateTime(2020, 1, 1));
        File.WriteAllBytes(Path.Combine(path, "Gallery", "new.png"), new Texture2D(30, 20).EncodeToPNG());
        Run("galleryBtn");
        Assert.True(photo.frame.gameObject.activeSelf);
        Assert.Equal(new Rect(0, 0, 30, 20), photo.frame.sprite.rect);
        Assert.False(camera.isPlaying.Value);

        // Each rotationBtn press turns the frame 90 degrees clockwise: from 0 to 270, then to 180.
        Run("rotationBtn");
        Assert.Equal(270, photo.frame.transform.localEulerAngles.z);
        Run("rotationBtn");
        Assert.Equal(180, photo.frame.transform.localEulerAngles.z);
    }

    [Fact]
    public void OkGoesToTheGame() {
        Open();
        Run("cameraBtn");
        Assert.StartsWith("[game]", Run("photoOk"));
    }
}
