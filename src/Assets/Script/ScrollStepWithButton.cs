/*
 * Pages a scroll content rect left or right by showItemCount items per button press. A press
 * computes a target offset into xRectPos, whose subscription tweens the content's anchored x to
 * that offset. Scroll position changes turn each button off at its end of the content. Child count
 * and rect width are sampled once, at the end of the first frame after enabling.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;
using DG.Tweening;




public class ScrollStepWithButton : MonoBehaviour
{

    [Header("UI")]
    public ScrollRect scrollRect;
    public HorizontalOrVerticalLayoutGroup layoutGroup;
    public RectTransform rect;
    public Button leftBtn;
    public Button rightBtn;
    public float itemSize;

    [Header("Настройки")]
    public int showItemCount = 4;

    [Header("Параметры")]
    public FloatReactiveProperty xRectPos;
    public int itemCount;
    public float widthRect;

    CompositeDisposable dis;

    void OnEnable ()
    {
        dis = new CompositeDisposable ();

        if (!layoutGroup) {
            layoutGroup = GetComponent<HorizontalOrVerticalLayoutGroup> ();
        }
        if (!rect) {
            rect = GetComponent<RectTransform> ();
        }


        Observable.EveryEndOfFrame ().Take (1)
            .Subscribe (_ => {
            itemCount = rect.childCount;
            widthRect = rect.rect.width;
        }).AddTo (dis);



        leftBtn.OnClickAsObservable ()
            .Subscribe (_ => btnLeftRight (true)).AddTo (dis);
        rightBtn.OnClickAsObservable ()
            .Subscribe (_ => btnLeftRight (false)).AddTo (dis);

        // xRectPos holds the offset as a positive distance, so the content is moved to its
        // negative over 0.3 s.
        xRectPos.Subscribe (x => rect.DOAnchorPosX (-x, 0.3f)).AddTo (dis);


        scrollRect.OnValueChangedAsObservable ()
            .Subscribe (_ => {
            // Near the start (0.01 or below), only the right button works; near the end (0.99 or
            // above), only the left one works. Between those ends, both work.
            if (scrollRect.horizontalNormalizedPosition <= 0.01f) {
                leftBtn.interactable = false;
                rightBtn.interactable = true;
            }
            else if (scrollRect.horizontalNormalizedPosition >= 0.99f) {
                leftBtn.interactable = true;
                rightBtn.interactable = false;
            }
            else {
                leftBtn.interactable = true;
                rightBtn.interactable = true;
            }
        }).AddTo (dis);
       
    }
    /// <summary>
    /// Snaps the current offset back to an item boundary, then steps one page. With itemSize 100,
    /// spacing 20 and showItemCount 4, a page is 480; an offset of 250 has remainder 10, so right
    /// goes to 720 and left goes to -240.
    /// </summary>
    void btnLeftRight (bool isLeft)
    {
        VSound.Play (isLeft ? "swoosh_lf" : "swoosh_rt");
        float l = showItemCount * (itemSize + layoutGroup.spacing);
        float x = -rect.anchoredPosition.x;
        float a = x % (itemSize + layoutGroup.spacing);
        float b = -a + x + (isLeft ? -l : l);

        // Adds a tiny random amount so each value differs from the last. Without it, the reactive
        // property would skip notifying when the same target is requested twice.
        xRectPos.Value = b + Random.Range (0, 0.0001f);
    }

    void OnDisable ()
    {
        dis.Clear ();
    }

}
