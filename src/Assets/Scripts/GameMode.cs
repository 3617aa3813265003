/*
 * Drives the tattoo placement screen. OnEnable resets the panels and binds the alpha slider.
 * btnShowCategory fills the list with one category's tattoo buttons, and tapping a button either
 * shows that tattoo or, if it is locked, runs an ad unlock popup through Game. Lock state lives in
 * game.dataSave.itemLockList, the same list Game uses. Subscriptions sit in dis and disBtn, which
 * are created on enable and cleared on disable.
 */
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class GameMode : MonoBehaviour {
    public Game game;

    [Header("UI")]
    public Image tattooImage;

    public Slider sliderAlpha;
    public Button okBtn;

    [Header("Ресурсы Объекты")]
    public GameObject tattooItemPrefab;

    public RectTransform tattooContentRect;
    public GameObject    tattooMainObj;
    public GameObject    categoryObj;
    public GameObject    finalObj;
    public GameObject    btnSettingObj;
    public GameObject    alphaSliderObj;

    [Header("Параметры Настройки")]
    public int tattooNum;

    public int categoryNum;
    /// <summary>
    /// Controls whether the alpha slider panel is visible; btnAlpha toggles it and TattooHide
    /// resets it to false.
    /// </summary>
    public BoolReactiveProperty isShowAlpha;

    private CompositeDisposable dis;
    /// <summary>
    /// disBtn holds the click subscriptions of the current category's buttons and is cleared on
    /// each rebuild.
    /// </summary>
    private CompositeDisposable disBtn;

    private void OnEnable() {
        dis = new CompositeDisposable();
        disBtn = new CompositeDisposable();
        SetStart();
    }

    private void SetStart() {
        SetActivePad(tattooMainObj, false);
        okBtn.gameObject.SetActive(true);
        SetActivePad(categoryObj, true);
        finalObj.SetActive(false);
        TattooHide();

        // The slider value becomes the tattoo image's alpha, keeping its colour white.
        sliderAlpha.OnValueChangedAsObservable().Subscribe(x => {
            tattooImage.color = new Color(1, 1, 1, x);
        }).AddTo(dis);

        isShowAlpha.Subscribe(alphaSliderObj.SetActive).AddTo(dis);
    }

    /// <summary>
    /// Slides a panel over 0.3 seconds to anchored Y 200 when shown or -150 when hidden; the object
    /// stays active either way.
    /// </summary>
    private void SetActivePad(GameObject obj, bool b) {
        var time = 0.3f;

        obj.GetComponent<RectTransform>().DOAnchorPosY(b ? 200 : -150, time);
    }

    /// <summary>
    /// The sprite is always swapped, but transform and alpha are reset only when the tattoo frame
    /// first opens, so picking another tattoo keeps the current placement.
    /// </summary>
    private void TattooShow() {
        tattooImage.sprite = game.db.tattooSpriteList[tattooNum];
        if (tattooImage.transform.parent.gameObject.activeSelf) {
            return;
        }

        btnSettingObj.SetActive(true);
        tattooImage.transform.parent.gameObject.SetActive(true);
        tattooImage.transform.parent.localScale = Vector3.one;
        tattooImage.transform.parent.localPosition = Vector3.up * 200;
        tattooImage.transform.parent.localRotation = Quaternion.identity;
        tattooImage.transform.localRotation = Quaternion.identity;
        // Restores full alpha through the slider subscription.
        sliderAlpha.value = 1;
    }

    public void TattooHide() {
        tattooImage.transform.parent.gameObject.SetActive(false);
        btnSettingObj.SetActive(false);
        isShowAlpha.Value = false;
    }

    public void btnFlip() {
        VSound.Play("click_game");
        // A Y angle of 90 or more counts as mirrored, so the image turns back to 0; otherwise it
        // turns to 180.
        if (tattooImage.transform.localRotation.eulerAngles.y >= 90) {
            tattooImage.transform.DOLocalRotate(Vector3.zero, 0.2f);
        } else {
            tattooImage.transform.DOLocalRotate(Vector3.up * 180, 0.2f);
        }
    }

    public void btnAlpha() {
        isShowAlpha.Value = !isShowAlpha.Value;
        VSound.Play(isShowAlpha.Value ? "menu_max" : "menu_min");
    }

    public void btnOk() {
        VSound.Play("click_game");
        okBtn.gameObject.SetActive(false);
        btnSettingObj.SetActive(false);

        SetActivePad(tattooMainObj, false);
        SetActivePad(categoryObj, false);
        finalObj.SetActive(true);
    }

    public void btnShowCategory(int num) {
        categoryNum = num;
        VSound.Play("click_game");

        // -1 returns to the category panel without rebuilding the list.
        if (categoryNum == -1) {
            SetActivePad(tattooMainObj, false);
            SetActivePad(categoryObj, true);
            return;
        }

        VUtils.destroyAllChild(tattooContentRect);
        tattooContentRect.anchoredPosition = Vector2.zero;
        disBtn.Clear();

        // tattooNumInCategory holds each category's last tattoo index. Category 0 spans 0 through
        // its value, and category n spans the previous value plus one through its own. Example:
        // values 9 and 19 give category 1 ten buttons, indexes 10 to 19.
        for (var i = 0; i < game.db.tattooNumInCategory[num] - (num == 0 ? -1 : game.db.tattooNumInCategory[num - 1]); i++) {
            var iii = i + (num == 0 ? 0 : game.db.tattooNumInCategory[num - 1] + 1);

            var itemObj = VUtils.spawnObj(tattooItemPrefab, tattooContentRect);
            var itemBtn = itemObj.GetComponent<Button>();
            itemBtn.image.sprite = game.db.tattooBtnSpriteList[iii];

            var lockObj = VUtils.findChildObj(itemObj.transform, "lockTattoo");
            lockObj.SetActive(game.dataSave.itemLockList[iii]);

            itemBtn.OnClickAsObservable().Subscribe(_ => {
                VSound.Play("click_game");
                // A locked tattoo is unlocked through the ad popup; the unlock is saved and its
                // lock icon hidden without rebuilding the list.
                if (game.dataSave.itemLockList[iii]) {
                    game.adsDisposible.Clear();
                    game.rxPopup.init(3, 0);
                    game.rxPopup.getResult
                        .Take(1)
                        .Select(r => r == ShowResult.Finished)
                        .Subscribe(__ => {
                            game.rxPopup.gameObject.SetActive(false);

                            game.dataSave.itemLockList[iii] = false;
                            game.SaveProgress(game.dataSave);

                            lockObj.SetActive(game.dataSave.itemLockList[iii]);
                        }).AddTo(game.adsDisposible);
                } else {
                    tattooNum = iii;
                    TattooShow();
                }
            }).AddTo(disBtn);
        }

        SetActivePad(tattooMainObj, true);
        SetActivePad(categoryObj, false);
    }

    /// <summary>
    /// Clearing both composites disposes the subscriptions of this enable cycle, then all sounds
    /// are stopped and destroyed.
    /// </summary>
    private void OnDisable() {
        dis.Clear();
        disBtn.Clear();

        VSound.StopAllSounds();
        VSound.DestroyAllSounds();
    }
}
