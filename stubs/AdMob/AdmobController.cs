// Stand-in for the AdMob interstitial controller (AdmobController): it only logs.
using UnityEngine;

public class AdmobController {
    public static AdmobController Instance = new AdmobController();

    public void SceneLoading() {
        Debug.Log("[admob] SceneLoading");
    }
}
