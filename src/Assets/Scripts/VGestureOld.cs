/*
 * Moves and rotates a separate target RectTransform from pointer input on a UI Image, and
 * publishes press, drag and release points through reactive properties. OnEnable builds UniRx
 * streams from the image's pointer and drag triggers into one CompositeDisposable, and OnDisable
 * clears it, so each enable rebuilds the whole set. A press by pointer 0 snapshots the target, and
 * drags then offset its position from that snapshot. A second pointer sets a base angle, and while
 * two touches drag, the rotation follows the line between the pointers. With isLocal off, only the
 * reactive points change.
 */
using System;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class VGestureOld : MonoBehaviour {
    [Header ("Настройки")]
    public bool isLocal = true;
    [Header ("Объекты")]
    public RectTransform targetRect;

    [Header ("Параметры")]
    public Vector3ReactiveProperty downPointV3;
    public Vector3ReactiveProperty upPointV3;
    public Vector3ReactiveProperty dragPointV3;

    public Vector3ReactiveProperty deltaDragV3;
    public Vector3 targetDownPoint;
    public Vector3 targetRotationV3;
    public Vector3 targetScaleV3;
    public float downAngle;

    public float minScale = .1f;

    public float maxScale = 10f;

    private Image image;
    private Camera camera;
    private CompositeDisposable dis;
    /// <summary>
    /// Holds the latest and previous drag events for pointer ids 0 and 1, filled by the Pairwise
    /// streams; the rotation handler waits until both slots hold events.
    /// </summary>
    private PointerEventData[] points;
    private PointerEventData[] pointsOld;
    private void Awake () {
        image = GetComponent<Image> ();
        camera = Camera.main;

        dis = new CompositeDisposable ();
        points = new PointerEventData[2];
        pointsOld = new PointerEventData[2];
    }

    private void OnEnable () {

        image.OnPointerDownAsObservable()
            .Where(x=>x.pointerId== 0)
            .Subscribe (_ => {
                if (isLocal) {
                    downPointV3.Value = image.transform.InverseTransformPoint (camera.ScreenToWorldPoint (Input.mousePosition));

                    targetDownPoint = targetRect.localPosition;
                    targetRotationV3 = targetRect.localRotation.eulerAngles;
                    targetScaleV3 = targetRect.localScale;
                } else {
                    downPointV3.Value = camera.ScreenToWorldPoint (Input.mousePosition);
                }
            }).AddTo(dis);

        image.OnPointerDownAsObservable()
            .Where(x=>x.pointerId == 1)
            .Subscribe (x => {
                if (isLocal) {
                    targetRotationV3 = targetRect.localRotation.eulerAngles;
                    // Angle in degrees of the line from the second pointer to the mouse position:
                    // mouse at (100,100) and pointer at (0,0) gives 45. The rotation subtracts it
                    // later, so the target does not jump on the second press.
                    downAngle = Mathf.Atan2 (Input.mousePosition.y - x.position.y, Input.mousePosition.x - x.position.x) * Mathf.Rad2Deg;
                }
            }).AddTo(dis);

        image.OnDragAsObservable()
            .Where(x=>x.pointerId == 0)
            .Pairwise()
            .Subscribe(x=>{
                points[0] = x.Current;
                pointsOld[0] = x.Previous;
            })
            .AddTo(dis);
        image.OnDragAsObservable()
            .Where(x=>x.pointerId == 1)
            .Pairwise()
            .Subscribe(x=>{
                points[1] = x.Current;
                pointsOld[1] = x.Previous;
            })
            .AddTo(dis);

        // Zip pairs the n-th drag of pointer 0 with the n-th drag of pointer 1, and Pairwise
        // compares consecutive pairs; the angle is only printed.
        image.OnDragAsObservable()
            .Where(x=>x.pointerId == 0)
            .Zip(image.OnDragAsObservable().Where(x=>x.pointerId == 1),(id0,id1)=>new {id0,id1})
            .Pairwise()
            .Subscribe(x=>{
                var current = x.Current.id0.position - x.Current.id1.position;
                var previous = x.Previous.id0.position - x.Previous.id1.position;
                var angle = Vector2.Angle(current,previous);

                print(current + "_____" +previous + "____ " + angle);
            })
            .AddTo(dis);
            
        // Runs for every pointer's drag. The offset is measured from downPointV3 of the last
        // pointer-0 press, so the target moves by the local distance travelled since then.
        image.OnDragAsObservable ().Subscribe (_ => {
            if (isLocal) {
                deltaDragV3.Value = image.transform.InverseTransformPoint (camera.ScreenToWorldPoint (Input.mousePosition)) - downPointV3.Value;
                dragPointV3.Value = image.transform.InverseTransformPoint (camera.ScreenToWorldPoint (Input.mousePosition));
                targetRect.localPosition = targetDownPoint + deltaDragV3.Value;
            } else {
                deltaDragV3.Value = camera.ScreenToWorldPoint (Input.mousePosition) - downPointV3.Value;
                dragPointV3.Value = camera.ScreenToWorldPoint (Input.mousePosition);
            }
        })
        .AddTo(dis);

        image.OnDragAsObservable()
        .Where(x=>Input.touchCount >= 2)
        .Subscribe(_=>{
            // Both pointers must have dragged at least once. The first time both are present, the
            // previous slots are seeded and this drag is skipped.
            if(points[0] == null || points[1] == null) return;
            if(pointsOld[0] == null || pointsOld[1] == null) {
                pointsOld[0] = points[0];
                pointsOld[1] = points[1];
                return;
            }
            if (isLocal) {
                // Angle of the vector from pointer 1 to pointer 0. Adding it to the rotation saved
                // at the second press and subtracting downAngle turns the target by how far the
                // pair has turned: base 10, angle 60 and downAngle 45 give z = 25.
                var angle = Mathf.Atan2 (points[0].position.y - points[1].position.y, points[0].position.x - points[1].position.x) * Mathf.Rad2Deg;

                targetRect.localRotation = Quaternion.Euler (new Vector3 (0, 0, targetRotationV3.z + angle - downAngle));

            }
        })
        .AddTo(dis);

        image.OnPointerUpAsObservable ().Subscribe (_ => {
            if (isLocal) {
                upPointV3.Value = image.transform.InverseTransformPoint (camera.ScreenToWorldPoint (Input.mousePosition));
            } else {
                upPointV3.Value = camera.ScreenToWorldPoint (Input.mousePosition);
            }
        }).AddTo (dis);
    }

    private void OnDisable () {
        dis.Clear ();
    }
}
