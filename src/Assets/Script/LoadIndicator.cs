/*
 * Animates a loading spinner while the object is enabled. The indicator spins endlessly, and on
 * each cycle the first circle fills and then hands over to the second circle, which drains.
 * OnEnable resets the rotation and both fills before starting, and OnDisable stops the spin and
 * the cycle timer. circleL must hold at least two images.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UniRx;
using System;
using UnityEngine.UI;

public class LoadIndicator : MonoBehaviour
{
   
    public Transform indicatorTrans;
    public List<Image> circleL;
    public float timeRotation = 0.5f;
    public float timeFill = 1f;

    Tweener tween;
    CompositeDisposable dis;

    void OnEnable ()
    {
        dis = new CompositeDisposable ();
        indicatorTrans.localRotation = Quaternion.identity;
        circleL [0].fillAmount = 0;
        circleL [1].fillAmount = 0;

        // Makes one clockwise turn every timeRotation seconds. FastBeyond360 keeps a 360-degree
        // target from collapsing to no rotation, and -1 repeats it forever.
        tween = indicatorTrans.DOLocalRotate (Vector3.back * 360f, timeRotation, RotateMode.FastBeyond360).SetEase (Ease.Linear).SetLoops (-1);

        // StartWith(0) runs the first cycle at once instead of after one interval. Each cycle
        // lasts timeFill*2 seconds, which is 2 s with the defaults.
        Observable.StartWith (Observable.Interval (TimeSpan.FromSeconds (timeFill * 2f)), 0)
            .Subscribe (_ => {
            // The fill takes timeFill and the drain takes another timeFill, so together they use
            // up the whole interval before the next cycle starts.
            circleL [0].DOFillAmount (1, timeFill).SetEase (Ease.Linear).OnComplete (() => {
                circleL [0].fillAmount = 0;
                circleL [1].fillAmount = 1;
                circleL [1].DOFillAmount (0, timeFill).SetEase (Ease.Linear);
            });
        }).AddTo (dis);
    }
	
    void OnDisable ()
    {
        tween.Kill ();
        dis.Clear ();
    }
}
