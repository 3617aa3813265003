/*
 * Static helpers for scene objects and text: finding a descendant by name, splitting text on a
 * separator, destroying children, shuffling a list, formatting seconds as time and instantiating
 * prefabs under a parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class VUtils : MonoBehaviour {
    public static GameObject findChildObj (Transform trans, string name) {
        // Includes inactive objects and trans itself, and returns the first match in hierarchy
        // order, or null.
        var obj = trans.GetComponentsInChildren<Transform> (true).FirstOrDefault (x => x.name == name);
        return obj ? obj.gameObject : null;
    }
    public static List<string> parseString (string sourceText, string separator = "|") {
        var list = new List<string> ();

        if (sourceText == string.Empty) {
            Debug.LogError ("Источник, пустая строка");
            return list;
        }

        var str = string.Empty;
        // Builds each entry one character at a time. Spaces before an entry's first character are
        // dropped, and the last entry is added only when the text ends on a kept character, so "a|
        // b|c" gives a, b, c and "a|" gives only a. A separator longer than one character never
        // matches.
        for (int i = 0; i < sourceText.Length; i++) {
            var ch = sourceText[i].ToString ();

            if (ch == separator) {
                list.Add (str);
                str = string.Empty;
            } else if (str != string.Empty || ch != " ") {
                str += ch;
                if (i == sourceText.Length - 1) list.Add (str);
            }

        }

        return list;
    }
    public static void destroyAllChild (Transform trans, GameObject exceptObj = null) {
        var list = new List<GameObject> ();
        for (int i = 0; i < trans.childCount; i++) {
            // exceptObj == false is Unity's null check, so with no exception every child is
            // collected. Destruction happens only after the scan.
            if (exceptObj == false || exceptObj != trans.GetChild (i).gameObject) {
                list.Add (trans.GetChild (i).gameObject);
            }
        }
        for (int i = 0; i < list.Count; i++) {
            GameObject.Destroy (list[i]);
        }
        list.Clear ();

    }
    public static void mixList (IList list) {
        for (int i = 0; i < list.Count; i++) {
            // Swaps each position with a random index drawn from the whole list, which may be the
            // position itself.
            var j = UnityEngine.Random.Range (0, list.Count);
            var tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }
    public static string timeString (float time, int kol = 1) {
        switch (kol) {
            case 0: {
                    return time.ToString ("0");
                }
            case 1: {
                    // Minutes and seconds: 125.7 gives 02:05. Format 2 adds hundredths, giving
                    // 02:05:70, and format 0 rounds to whole seconds, giving 126.
                    return Mathf.Floor (time / 60).ToString ("00") + ":" + ((int) time % 60).ToString ("00");
                }
            case 2: {
                    return Mathf.Floor (time / 60).ToString ("00") + ":" + ((int) time % 60).ToString ("00") + ":" + ((time % 1f) * 100).ToString ("00");
                }
        }

        return time.ToString ();
    }

    public static GameObject spawnObj (GameObject obj, Transform parent, Vector3 pos, Vector3 scale, bool isLocal) {
        var gm = Instantiate (obj, parent);

        gm.transform.localScale = scale;
        if (isLocal) {
            gm.transform.localPosition = pos;
        } else {
            gm.transform.position = pos;
        }
        return gm;
    }
    public static GameObject spawnObj (GameObject obj, Transform parent) {
        var gm = Instantiate (obj, parent);

        gm.transform.localScale = Vector3.one;
        gm.transform.localPosition = Vector3.zero;
        return gm;
    }
}
