/*
 * Returns UI strings by key from a fixed table of Russian and English pairs, giving Russian when
 * the system language is Russian and English otherwise.
 */
using UnityEngine;

public class LanguageController {
    /// <summary>
    /// Each entry holds values ordered Russian first and English second, and GetString depends on
    /// that order.
    /// </summary>
    public static Trans[] translations = {
        new Trans("unity_failed",
            new string[] {"Не удалось загрузить видео. Проверьте соединение с интернетом", "Failed to load the video. Check internet connection"}),
        new Trans("record_failed", new string[] {"Не удалось определить голос", "Unable to determine the voice"}),
        new Trans("video", new string[] {"Открыть новый элемент за просмотр рекламы?", "Open new element for viewing ads?"}),
        new Trans("yes", new string[] {"Да", "Yes"}),
        new Trans("saved", new string[] {"Сохранено", "Saved"}),
        new Trans("iplay", new string[] {"Смотри, какая у меня тату! Хочешь такую же?!", "Look my tattoo! Do you want the same?"}),
        new Trans("inapp", new string[] {"В приложении", "In the app"}),
        new Trans("app_name",
            new string[] {"Татуировки Симулятор", "Tattoo gun Simulator"}),
    };

    public class Trans {
        public string   code;
        public string[] val;

        public Trans(string code, string[] val) {
            this.code = code;
            this.val = val;
        }
    }

    /// <summary>
    /// Linear search by key; an unknown key comes back unchanged, so GetString("yes") gives "Yes"
    /// on an English system and GetString("none") gives "none".
    /// </summary>
    public static string GetString(string s) {
        for (var i = 0; i < translations.Length; i++) {
            if (translations[i].code == s) {
                if (Application.systemLanguage == SystemLanguage.Russian) {
                    return translations[i].val[0];
                }

                return translations[i].val[1];
            }
        }

        return s;
    }
}
