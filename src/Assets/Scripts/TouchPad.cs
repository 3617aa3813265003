/*
 * Turns pointer events on the attached Image into points in the Image's local space and publishes
 * them as reactive properties. A press records the start point and time. Each drag updates the
 * current point, its offset from the press point, and the elapsed time in timeDeltaDrag. A release
 * publishes the end point, the total offset and the whole duration in timeDrag.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/**
 * Тачпад. Расчитывает точки и дельту нажатия и перетаскивания, время перетаскивания
 * */
public class TouchPad : MonoBehaviour
{
    private Image image;
    public Camera camera;
    public Vector3ReactiveProperty downPointV3;
    public Vector3ReactiveProperty upPointV3;
    public Vector3ReactiveProperty dragPointV3;
    public Vector3ReactiveProperty deltaDragV3;
    public Vector3ReactiveProperty deltaV3;
    public FloatReactiveProperty timeDrag;
    public float timeDeltaDrag;
    
    void Awake()
    {
        image = GetComponent<Image>();
        // Press time shared by all three handlers, so every duration is measured from the last
        // press.
        float tDown = 0;
        image.OnPointerDownAsObservable()
            .Subscribe(_ =>
            {
                tDown = Time.time;
                timeDeltaDrag = 0;
                // The position comes from Input.mousePosition rather than the event. It goes
                // through the camera to world space and then into the Image's local frame, so all
                // points and deltas share that frame.
                downPointV3.Value = image.transform.InverseTransformPoint(camera.ScreenToWorldPoint(Input.mousePosition));
            });
        image.OnDragAsObservable()
            .Subscribe(_ =>
            {
                deltaDragV3.Value = image.transform.InverseTransformPoint(camera.ScreenToWorldPoint(Input.mousePosition)) -downPointV3.Value;
                dragPointV3.Value = image.transform.InverseTransformPoint(camera.ScreenToWorldPoint(Input.mousePosition));
                timeDeltaDrag = Time.time - tDown;
            });
        image.OnPointerUpAsObservable()
            .Subscribe(_ =>
            {
                deltaV3.Value = image.transform.InverseTransformPoint(camera.ScreenToWorldPoint(Input.mousePosition))-downPointV3.Value;
                upPointV3.Value = image.transform.InverseTransformPoint(camera.ScreenToWorldPoint(Input.mousePosition));
                timeDrag.Value = Time.time - tDown;
                timeDeltaDrag = 0;
            });
    }

}
