/*
 * Shows the Unity log on screen in a CanvasGroup panel, with an FPS readout. On enable it hooks
 * Application.logMessageReceived, shows or hides the panel from a button through isShow, clears
 * the text from another button, scales the font from a slider and recomputes FPS four times a
 * second. On disable it unhooks the log and clears the UI subscriptions.
 */
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

/***
логи в игрe. 
кнопка и системный лог выводится на весь экран
 */

public class VLog : MonoBehaviour {
    public CanvasGroup canvasGroup;
    public Text text;
    public Text fpsText;
    public Slider slider;
    public Button logBtn;
    public Button cleanBtn;
    public BoolReactiveProperty isShow;
    public bool isDestroy;

    private string output;
    private string stack;
    private string myLog = string.Empty;

    private CompositeDisposable dis;
    void OnEnable () {
        dis = new CompositeDisposable ();

        // With isDestroy set, the object removes itself before hooking the log or any UI.
        if (isDestroy) {
            Destroy (gameObject);
            return;
        }
        Application.logMessageReceived += Log;

        isShow.Subscribe (b => {
            if (!b) {
                canvasGroup.alpha = 0f;
                canvasGroup.interactable = false;
            } else {
                canvasGroup.alpha = 1f;
                canvasGroup.interactable = true;
            }

        });

        slider.OnValueChangedAsObservable ().Subscribe (x => {
            // A slider value of 0.5 gives a font size of 30.
            text.fontSize = (int) (15 + x * 30);
        }).AddTo (dis);

        logBtn.OnClickAsObservable ().Subscribe (_ => {
            isShow.Value = !isShow.Value;
        }).AddTo (dis);
        cleanBtn.OnClickAsObservable ().Subscribe (_ => {
            text.text = output = stack = myLog = string.Empty;
        }).AddTo (dis);

        int frameCount = 0;
        double dt = 0.0;
        double fps = 0.0;
        double updateRate = 4.0; // 4 обновления в секунду

        Observable.EveryUpdate ()
            .Subscribe (_ => {
                frameCount++;
                dt += Time.deltaTime;
                // fps is frames over elapsed time in a window of at least a quarter second.
                // Subtracting the window instead of zeroing keeps the leftover: 16 frames in 0.26
                // s give about 61.5 and leave 0.01. The "###" format shows no digits while fps is
                // 0.
                if (dt > 1.0 / updateRate) {
                    fps = frameCount / dt;
                    frameCount = 0;
                    dt -= 1.0 / updateRate;
                }

                fpsText.text = fps.ToString ("###");
            }).AddTo (this);
    }
    void OnDisable () {
        Application.logMessageReceived -= Log;
        dis.Clear ();
    }
    public void Log (string logString, string stackTrace, LogType type) {
        output = logString;

        // Errors, exceptions and warnings get rich-text colour tags; other types are shown plain.
        if (type == LogType.Error)
            output = "<color=#FF3333>" + output + "</color>";
        if (type == LogType.Exception)
            output = "<color=#FF8888>" + output + "</color>";
        if (type == LogType.Warning)
            output = "<color=#FFFF88>" + output + "</color>";

        stack = stackTrace;
        myLog = myLog + "\n" + output;
        // Past 5000 characters, only the newest 4000 are kept, so the shown text stays bounded.
        if (myLog.Length > 5000) {
            myLog = myLog.Substring (myLog.Length - 4000);
        }
        text.text = myLog;

    }

}
