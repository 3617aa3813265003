/*
 * On Russian systems, replaces the attached Text with text_ru, turning [enter] into newlines.
 */
using UnityEngine;

public class LocalizeText : MonoBehaviour {
    public string text_ru;

    private void Awake() {
        if (Application.systemLanguage == SystemLanguage.Russian) {
            GetComponent<UnityEngine.UI.Text>().text = text_ru.Replace("[enter]", "\n");
        }
    }
}
