/*
 * Reads a string value by key through a Java helper class on Android, passing the current Unity
 * activity; init must run before getPreferences.
 */
using UnityEngine;

public class VSharedPreferences : MonoBehaviour {

    AndroidJavaObject activity;
    AndroidJavaClass clazz;

    public void init () {


        var player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        activity = player.GetStatic<AndroidJavaObject> ("currentActivity");

        clazz = new AndroidJavaClass ("com.nv.mylibrary.Clazz");
    }

    public string getPreferences (string key) {
        var result = clazz.CallStatic<string> ("getVar", activity, key);

        return result;
    }

}
