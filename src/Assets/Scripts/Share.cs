/*
 * Captures the screen area under a RectTransform as PNG bytes, then either shares them through an
 * Android send intent with a text or saves them under persistentDataPath. Both public methods
 * start the Capture coroutine and do their work in its callback, so nothing is written before the
 * frame has rendered. Sharing writes the file first because the intent refers to it by URI, not by
 * its bytes.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class Share : MonoBehaviour {
    public void OnShareTextWithImage(string text, string imageName, RectTransform rect) {
        StartCoroutine(Capture(rect, png => {
            var path = Path.Combine(Application.persistentDataPath, imageName + ".png");
            File.WriteAllBytes(path, png);

            // A content:// URI from the FileProvider in Plugins/Android, with read access for the receiving app.
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            var uri = new AndroidJavaClass("androidx.core.content.FileProvider").CallStatic<AndroidJavaObject>("getUriForFile",
                activity, activity.Call<string>("getPackageName") + ".fileprovider", new AndroidJavaObject("java.io.File", path));
            var intent = new AndroidJavaObject("android.content.Intent");
            intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
            intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", text);
            intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uri);
            intent.Call<AndroidJavaObject>("setType", "image/png");
            intent.Call<AndroidJavaObject>("addFlags", 1); // FLAG_GRANT_READ_URI_PERMISSION

            activity.Call("startActivity", intent);
        }));
    }

    public void OnSaveImage(string path, string imageName, RectTransform rect) {
        StartCoroutine(Capture(rect, png => {
            Directory.CreateDirectory(Application.persistentDataPath + path);
            // Plain concatenation: path needs its own leading and trailing separators and
            // imageName its own extension, as in "/shots/" and "a.png".
            File.WriteAllBytes(Application.persistentDataPath + path + imageName, png);
        }));
    }

    private IEnumerator Capture(RectTransform rect, Action<byte[]> done) {
        // The frame holds the finished image for ReadPixels only at this point.
        yield return new WaitForEndOfFrame();

        // The rect in screen pixels: its local size and offset times the canvas's scale.
        var scale = rect.lossyScale;
        // Example: a 200×100 rect with a centred pivot under scale 2 has rect.x -100 and rect.y
        // -50, giving area (-200, -100, 400, 200); at position (540, 960) the read starts at (340,
        // 860). The int casts below drop any fractional size.
        var area = new Rect(rect.rect.x * scale.x, rect.rect.y * scale.y, rect.rect.width * scale.x, rect.rect.height * scale.y);
        var texture = new Texture2D((int) area.width, (int) area.height);
        texture.ReadPixels(new Rect(rect.position.x + area.x, rect.position.y + area.y, area.width, area.height), 0, 0);
        texture.Apply();
        done(texture.EncodeToPNG());
    }
}
