/*
 * Runs the app's screen flow and item unlock economy. Awake does its steps in a fixed order: it
 * loads the saved DataSave, copies its coins into COIN, applies category unlock flags from
 * preferences, paints the item buttons and wires the Rx handlers. changeScreen swaps the menu,
 * choose and game canvas groups. btnChoose either opens an unlocked item or routes through
 * rxPopup. dataSave is shared state: GameMode also reads and writes its itemLockList, and changes
 * are persisted through SaveProgress under the "data" PlayerPrefs key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Game : MonoBehaviour {
    /// <summary>
    /// Static handle assigned in Awake; it refers to whichever Game woke most recently.
    /// </summary>
    public static Game instance;

    [Header("Контроллеры")]
    public RxPopup rxPopup;

    public VSharedPreferences preferences;
    public GameMode         gameMode;
    public DataBase         db;
    public VWebCamera       webCamera;
    public VWebCamera       webCamera2;
    public DataSave         dataSave;

    [Header("Параметры и Настройки")]
    public IntReactiveProperty COIN;

    [Header("Экраны")]
    public CanvasGroup menuCanvasGroup;

    public CanvasGroup chooseCanvasGroup;
    public CanvasGroup gameCanvasGroup;

    [Header("Share")]
    public CanvasGroup shareCanvasGroup;

    public  RectTransform shareRect;

    [Header("Выбор итема")]
    public List<Button> btnChooseList;

    public int choose;

    /// <summary>
    /// Holds the subscription to the open popup's result; each popup opener clears it first, so a
    /// result reaches only the handler of the popup opened last.
    /// </summary>
    public CompositeDisposable adsDisposible;

    private CompositeDisposable disWrite;

    private void Awake() {
        instance = this;

        // Must run before loadOpenItem and showChoose, which index dataSave.itemLockList;
        // LoadProgress itself needs db assigned.
        dataSave = LoadProgress();
        COIN.Value = dataSave.coin;

        // Initialised before loadOpenItem reads the category flags from it.
        preferences.init();

        loadOpenItem();
        showChoose();
        rxSubscribe();
        
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// Applies category unlock flags kept in preferences: a key "categoryN" whose value parses to 1
    /// opens a fixed item range, 40 to 44 for category 1 and 45 to 51 for category 4; other
    /// categories open nothing here. Example: "category4" set to "1" adds 45 through 51 to
    /// openItemList.
    /// </summary>
    private void loadOpenItem() {
        var openItemList = new List<int>();
        
        for (var i = 1; i <= 8; i++) {
            var x = 0;
            if (int.TryParse(preferences.getPreferences("category" + i), out x) && x == 1) {
                if (i == 1) {
                    for (var j = 40; j <= 44; j++) {
                        openItemList.Add(j);
                    }
                }
                if (i == 4) {
                    for (var j = 45; j <= 51; j++) {
                        openItemList.Add(j);
                    }
                }
            }
        }

        // An item ends unlocked if it was already unlocked or is listed in openItemList; this loop
        // never relocks one, and listed indexes beyond itemLockList's length are ignored.
        for (var i = 0; i < dataSave.itemLockList.Count; i++) {
            if (!dataSave.itemLockList[i] ||
                openItemList.Any(x => x == i)) {
                dataSave.itemLockList[i] = false;
            } else {
                dataSave.itemLockList[i] = true;
            }
        }
    }

    private void rxSubscribe() {
        adsDisposible = new CompositeDisposable();

        var d = new CompositeDisposable();
        // Optional control: holding the object named cheatBtn for five seconds clears every lock
        // in dataSave.itemLockList in memory; the change is written by the next SaveProgress.
        if (GameObject.Find("cheatBtn")) {
            var cheatBtnImage = GameObject.Find("cheatBtn").GetComponent<Image>();
            cheatBtnImage.OnPointerDownAsObservable().Subscribe(_ => {
                Observable.Timer(TimeSpan.FromSeconds(5)).Subscribe(__ => {
                    for (var i = 0; i < dataSave.itemLockList.Count; i++) {
                        dataSave.itemLockList[i] = false;
                    }
                }).AddTo(d);
            }).AddTo(d);

            // Releasing the pointer clears d, disposing the pending timer so a shorter press
            // unlocks nothing.
            cheatBtnImage.OnPointerUpAsObservable().Subscribe(_ => {
                d.Clear();
            }).AddTo(d);
        }

        for (var i = 0; i < btnChooseList.Count; i++) {
            // Per-iteration copy so each click lambda captures its own index rather than the
            // shared loop variable.
            var ii = i;
            btnChooseList[i].OnClickAsObservable().Subscribe(_ => { btnChoose(ii); }).AddTo(this);
        }

        // Each return to the menu hides the popup and persists the current coin count.
        menuCanvasGroup.gameObject.OnEnableAsObservable().Subscribe(_ => {
            rxPopup.gameObject.SetActive(false);

            dataSave.coin = COIN.Value;
            SaveProgress(dataSave);
        }).AddTo(this);

        // Keeps VSound muted whenever the sound preference is off.
        Preferences.soundEnabled.Subscribe(b => {
            VSound.mute = !b;
        }).AddTo(this);

        disWrite = new CompositeDisposable();
    }

    /// <summary>
    /// An unlocked item opens straight into the game screen. For a locked item,
    /// db.itemCostList[num] selects one of three popup flows: -1 unlocks by watching an ad, an
    /// affordable cost buys the item with coins, and any other cost offers db.coinForAds coins for
    /// an ad. Example: with COIN 50, a cost of 30 takes the purchase branch and leaves 20 after OK,
    /// while a cost of 80 takes the coins-for-ad branch.
    /// </summary>
    public void btnChoose(int num) {
        VSound.Tap();
        choose = num;
        if (dataSave.itemLockList[num] == false) {
            changeScreen(gameCanvasGroup, chooseCanvasGroup, 1);
            return;
        }

        // Drops subscriptions left from an earlier popup so only this flow reacts to the popup.
        adsDisposible.Clear();
        if (db.itemCostList[num] == -1) {
            rxPopup.init(3, 0);
            rxPopup.getResult
                .Take(1)
                .Select(r => r == ShowResult.Finished)
                .Subscribe(_ => {
                    rxPopup.gameObject.SetActive(false);

                    // The unlock is saved at once and showChoose repaints the buttons to reflect
                    // it.
                    dataSave.itemLockList[num] = false;
                    SaveProgress(dataSave);

                    showChoose();
                }).AddTo(adsDisposible);
        } else if (COIN.Value >= db.itemCostList[num]) {
            rxPopup.init(2, db.itemCostList[num]);
            rxPopup.isPressedOkBtn
                .Where(b => b)
                .Subscribe(_ => {
                    dataSave.itemLockList[num] = false;

                    // Deducts the price, then copies the new balance into dataSave before saving.
                    COIN.Value -= db.itemCostList[num];

                    dataSave.coin = COIN.Value;
                    SaveProgress(dataSave);

                    showChoose();

                    rxPopup.gameObject.SetActive(false);
                }).AddTo(adsDisposible);
        } else {
            rxPopup.init(1, db.itemCostList[num]);
            rxPopup.getResult
                .Take(1)
                .Select(r => r == ShowResult.Finished)
                .Subscribe(_ => {
                    // Grants coins only; the item stays locked until it is tapped again with
                    // enough coins.
                    COIN.Value += db.coinForAds;
                    dataSave.coin = COIN.Value;
                    SaveProgress(dataSave);

                    rxPopup.gameObject.SetActive(false);
                }).AddTo(adsDisposible);
        }
    }

    public void btnBack() {
        VSound.Tap();
        // Hides the tattoo before fading out the game screen so it is not still showing on the
        // next visit.
        gameMode.TattooHide();
        changeScreen(menuCanvasGroup, gameCanvasGroup, 1);
    }

    public void btnBack2() {
        VSound.Tap();
        changeScreen(menuCanvasGroup, chooseCanvasGroup, 1);
    }

    /// <summary>
    /// Swaps two canvas groups. Mode 0 switches at once. Mode 1 fades show in and hide out over 0.3
    /// seconds and deactivates hide only when its fade completes. Other mode values change nothing
    /// after the AdmobController call. Update relies on alpha reaching 1 to know a fade has
    /// finished.
    /// </summary>
    public void changeScreen(CanvasGroup show, CanvasGroup hide, int mode = 0) {
        AdmobController.Instance.SceneLoading();

        switch (mode) {
            case 0:
                hide.alpha = 0;
                show.alpha = 1;
                hide.gameObject.SetActive(false);
                show.gameObject.SetActive(true);
                break;
            case 1:
                show.alpha = 0;
                show.gameObject.SetActive(true);

                show.DOFade(1, 0.3f);
                hide.DOFade(0, 0.3f).OnComplete(() => { hide.gameObject.SetActive(false); });
                break;
        }
    }

    /// <summary>
    /// Repaints the item buttons from dataSave.itemLockList and db.itemCostList, which both need at
    /// least btnChooseList.Count entries. A locked item with a positive cost shows its price and
    /// hides the lock child. A locked item with a cost of 0 or below, such as -1, hides its icon
    /// and cost. An unlocked item hides icon, cost and lock. Each child is looked up by name and
    /// skipped when absent.
    /// </summary>
    public void showChoose() {
        for (var i = 0; i < btnChooseList.Count; i++) {
            if (dataSave.itemLockList[i]) {
                if (db.itemCostList[i] > 0) {
                    if (VUtils.findChildObj(btnChooseList[i].transform, "cost")) {
                        VUtils.findChildObj(btnChooseList[i].transform, "cost")
                            .GetComponent<Text>()
                            .text = db.itemCostList[i].ToString();
                    }

                    if (VUtils.findChildObj(btnChooseList[i].transform, "lock")) {
                        VUtils.findChildObj(btnChooseList[i].transform, "lock").SetActive(false);
                    }
                } else {
                    if (VUtils.findChildObj(btnChooseList[i].transform, "icon")) {
                        VUtils.findChildObj(btnChooseList[i].transform, "icon").SetActive(false);
                    }

                    if (VUtils.findChildObj(btnChooseList[i].transform, "cost")) {
                        VUtils.findChildObj(btnChooseList[i].transform, "cost").SetActive(false);
                    }
                }
            } else {
                if (VUtils.findChildObj(btnChooseList[i].transform, "icon")) {
                    VUtils.findChildObj(btnChooseList[i].transform, "icon").SetActive(false);
                }

                if (VUtils.findChildObj(btnChooseList[i].transform, "cost")) {
                    VUtils.findChildObj(btnChooseList[i].transform, "cost").SetActive(false);
                }

                if (VUtils.findChildObj(btnChooseList[i].transform, "lock")) {
                    VUtils.findChildObj(btnChooseList[i].transform, "lock").SetActive(false);
                }
            }
        }
    }

    public void btnPlay() {
        VSound.Tap();
        changeScreen(chooseCanvasGroup, menuCanvasGroup, 1);
    }

    public void btnMoreGames() {
        // Builds a store search URL from value 1 of the db.accounts entry whose code equals
        // db.accountID; such an entry must exist for the index access to work.
        Application.OpenURL("market://search?q=pub:" + db.accounts.FirstOrDefault(x => x.code == db.accountID).value[1]);
    }

    public void btnPolicy() {
        // Opens the URL held at value 4 of the same account entry.
        Application.OpenURL(db.accounts.FirstOrDefault(x => x.code == db.accountID).value[4]);
    }

    public void btnSound() {
        VSound.Tap();
        Preferences.soundEnabled.Value = !Preferences.soundEnabled.Value;
    }

    public void btnVibro() {
        VSound.Tap();
        Preferences.vibrationEnabled.Value = !Preferences.vibrationEnabled.Value;
    }

    public void btnShare() {
        VSound.Tap();

        // The share text is value 2 of the account entry plus a fixed link, and is then prefixed
        // with three localised phrases.
        var shareText = db.accounts.FirstOrDefault(x => x.code == db.accountID).value[2] +
                        " https://share.example/app";
        var shareText2 = LanguageController.GetString("iplay") +
                         " " + LanguageController.GetString("inapp") + " " + LanguageController.GetString("app_name") +
                         " " + shareText;

        // Hides the share controls before handing shareRect to Share; TimerFrame(2) restores them
        // two frames later.
        shareCanvasGroup.alpha = 0;
        // Name built from milliseconds since startup with dots removed; for example, Time.time
        // 12.3456 gives 12345.6 and so img_123456.
        string imageName = "img_" + (Time.time * 1000).ToString().Replace(".", string.Empty);
        GetComponent<Share>().OnShareTextWithImage(shareText2, imageName, shareRect);

        Debug.Log("btn_share_click\nText: " + shareText2);
        Observable.TimerFrame(2).Subscribe(_ => { shareCanvasGroup.alpha = 1; });
    }

    public void sndButton(string name) {
        VSound.Play(name);
    }

    public void btnSaveImage() {
        VSound.Tap();

        // When permission still has to be requested, the grant callback calls SaveImage itself, so
        // this path returns without saving.
        if (!RequestPermissionWrite()) {
            return;
        }

        SaveImage();
    }

    private void SaveImage() {
        shareCanvasGroup.alpha = 0;
        var path = "/" + LanguageController.GetString("app_name") + "/";
        // Format "u" yields a yyyy-MM-dd HH:mm:ssZ stamp; dropping Z and turning colons into
        // underscores gives a name shaped like img_yyyy-MM-dd HH_mm_ss.png.
        var imageName = "img_" + DateTime.Now.ToString("u").Replace("Z", string.Empty).Replace(":", "_") + ".png";
        GetComponent<Share>().OnSaveImage(path, imageName, shareRect);

        Debug.Log("btn_save_click");

        Observable.TimerFrame(2).Subscribe(_ => { shareCanvasGroup.alpha = 1; });
    }

    /// <summary>
    /// Returns true at once when write access is already granted; otherwise it starts the Android
    /// permission request, whose grant callback runs SaveImage.
    /// </summary>
    public bool RequestPermissionWrite() {
        if (UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
            return true;
        }

        var rtn = false;

        UniAndroidPermission.RequestPremission(
            AndroidPermission.WRITE_EXTERNAL_STORAGE,
            () => { SaveImage(); },
            () => { rtn = false; }
        );

        return rtn;
    }

    public void btnShowAds() {
        VSound.Tap();

        // Clears earlier popup subscriptions, and Take(1) limits this handler to one reward for
        // this popup.
        adsDisposible.Clear();
        rxPopup.init(0, 0);
        rxPopup.getResult
            .Take(1)
            .Select(r => r == ShowResult.Finished)
            .Subscribe(_ => {
                COIN.Value += db.coinForAds;
                dataSave.coin = COIN.Value;
                SaveProgress(dataSave);

                rxPopup.gameObject.SetActive(false);
            }).AddTo(adsDisposible);
    }

    /// <summary>
    /// On first run, when there is no "data" key, builds a DataSave with zero coins and a lock list
    /// copied entry by entry from db.tattooIsLockList, saves it and returns it; later runs
    /// deserialize the stored object. The lock list length is fixed when it is created.
    /// </summary>
    public DataSave LoadProgress() {
        if (PlayerPrefs.HasKey("data") == false) {
            var dataSave = new DataSave();
            dataSave.coin = 0;
            dataSave.itemLockList = new List<bool>();

            for (var i = 0; i < db.tattooIsLockList.Count; i++) {
                dataSave.itemLockList.Add(db.tattooIsLockList[i]);
            }

            PlayerPrefsSerializer.Save("data", dataSave);
            return dataSave;
        }

        return (DataSave) PlayerPrefsSerializer.Load("data");
    }

    public void SaveProgress(DataSave ds) {
        PlayerPrefsSerializer.Save("data", ds);
    }

    /// <summary>
    /// The back-key checks are ordered so that leaving the choose screen, which activates the menu
    /// at once, cannot also quit in the same frame; the alpha == 1 tests ignore the key while a
    /// fade is running.
    /// </summary>
    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (menuCanvasGroup.gameObject.activeSelf) {
                Application.Quit();
            }

            if (chooseCanvasGroup.gameObject.activeSelf && chooseCanvasGroup.alpha == 1) {
                btnBack2();
            }

            if (gameCanvasGroup.gameObject.activeSelf && gameCanvasGroup.alpha == 1) {
                btnBack();
            }
        }
    }

    /// <summary>
    /// Editor context menu action that wipes all PlayerPrefs, so the next LoadProgress rebuilds the
    /// defaults.
    /// </summary>
    [ContextMenu("Delete Prefs")]
    private void deletePrefs() {
        PlayerPrefs.DeleteAll();
    }
}
