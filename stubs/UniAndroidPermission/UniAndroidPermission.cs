// Stand-in for UniAndroidPermission, the phone's permission dialog: a request is granted, as by a
// user who taps Allow, and remembered for this persistentDataPath.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidPermission { CAMERA, READ_EXTERNAL_STORAGE, WRITE_EXTERNAL_STORAGE }

public static class UniAndroidPermission {
    private static HashSet<string> granted = new HashSet<string>();

    public static bool IsPermitted(AndroidPermission permission) {
        return granted.Contains(Application.persistentDataPath + permission);
    }

    public static void RequestPremission(AndroidPermission permission, Action onAllow, Action onDeny) {
        Debug.Log("[permission] " + permission + " granted");
        granted.Add(Application.persistentDataPath + permission);
        // onAllow runs before this returns. On a device the answer comes later, after the dialog.
        onAllow();
    }
}
