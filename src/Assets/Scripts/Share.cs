using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class Share : MonoBehaviour {
    public void OnShareTextWithImage(string text, string imageName, RectTransform rect) {
        StartCoroutine(Capture(rect, png => {
            var path = Path.Combine(Application.persistentDataPath, imageName + ".png");
            File.WriteAllBytes(path, png);

            var uri = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", "file://" + path);
            var intent = new AndroidJavaObject("android.content.Intent");
            intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
            intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", text);
            intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uri);
            intent.Call<AndroidJavaObject>("setType", "image/png");

            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("startActivity", intent);
        }));
    }

    public void OnSaveImage(string path, string imageName, RectTransform rect) {
        StartCoroutine(Capture(rect, png => {
            Directory.CreateDirectory(Application.persistentDataPath + path);
            File.WriteAllBytes(Application.persistentDataPath + path + imageName, png);
        }));
    }

    private IEnumerator Capture(RectTransform rect, Action<byte[]> done) {
        yield return new WaitForEndOfFrame();

        var area = rect.rect;
        var texture = new Texture2D((int) area.width, (int) area.height);
        texture.ReadPixels(new Rect(rect.position.x + area.x, rect.position.y + area.y, area.width, area.height), 0, 0);
        texture.Apply();
        done(texture.EncodeToPNG());
    }
}
