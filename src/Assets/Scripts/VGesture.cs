/*
 * Lets the user move, rotate and scale this object with one or two fingers, and animates each
 * change with DOTween over timeMove. Drag start stores each pointer's start point, and for pointer
 * 0 also the object's position, rotation and scale. Each drag computes the new transform from
 * these snapshots. Drag end zeroes that pointer's slots.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
using UniRx;

public class VGesture : MonoBehaviour, IDragHandler, IPointerUpHandler,
IPointerDownHandler,IBeginDragHandler,IEndDragHandler
{
	private Camera camera;

	[Header("Параметры")]
	public Vector3 transformDownPosition;
	public Vector3 transformDownRotation;
	public float transformDownScale;

	[Header("Инфо")]
	public Vector3[] pointsV3;
	/// <summary>
	/// Slots 0 and 1 belong to pointer ids 0 and 1. A zero vector marks a slot with no active
	/// pointer.
	/// </summary>
	public Vector3[] pointsStartV3;

	private CompositeDisposable dis;

	[Header("Настройки")]
	public float timeMove = 0.2f;
	public float minScale = 0.2f;
	public float maxScale = 2f;
	public float sensitivityScale = 0.1f;

	public bool isMoveX = true;
	public bool isMoveY = true;
	public bool isRotation = true;
	public bool isScale = true;

	void Awake () {
		dis = new CompositeDisposable ();
		camera = Camera.main;
		pointsV3 = new Vector3[2];
		pointsStartV3 = new Vector3[2];
	}

	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public void OnBeginDrag(PointerEventData eventData){
		// Only pointer 0 takes the transform snapshot, so a second finger works from the same
		// base.
		if (eventData.pointerId == 0) {
			pointsStartV3 [0] = Pos (eventData);
			transformDownPosition = this.transform.position;
			transformDownRotation = this.transform.localRotation.eulerAngles;
			transformDownScale = this.transform.localScale.x;
		}
		if (eventData.pointerId == 1) {
			pointsStartV3 [1] = Pos (eventData);
		}
	}

	public void OnDrag(PointerEventData data)
	{
		
		if (data.pointerId == 0) {
			pointsV3 [0] = Pos (data);
		}
		if (data.pointerId == 1) {
			pointsV3 [1] = Pos (data);
		}

		if (isMoveX || isMoveY) {
			Vector3 p = Vector3.zero;
			// With one finger, the object moves by that finger's offset from its start point. For
			// example, start x 1, current x 3 and base x 5 give target x 7.
			if (pointsStartV3 [0] != Vector3.zero && pointsStartV3 [1] == Vector3.zero) {
				p = pointsStartV3 [0];
				if (isMoveX) {this.transform.DOMoveX(Pos (data).x + transformDownPosition.x - p.x, timeMove);}
				if (isMoveY) {this.transform.DOMoveY(Pos (data).y + transformDownPosition.y - p.y, timeMove);}
			}

			if (pointsStartV3 [1] != Vector3.zero && pointsStartV3 [0] == Vector3.zero) {
				p = pointsStartV3 [1];
				if (isMoveX) {this.transform.DOMoveX(Pos (data).x + transformDownPosition.x - p.x, timeMove);}
				if (isMoveY) {this.transform.DOMoveY(Pos (data).y + transformDownPosition.y - p.y, timeMove);}
			}

			// With two fingers, the object follows the movement of their midpoint instead.
			if (pointsStartV3 [0] != Vector3.zero && pointsStartV3 [1] != Vector3.zero) {
				p = (pointsStartV3[0]+pointsStartV3[1])*0.5f;
				if (isMoveX) {this.transform.DOMoveX((pointsV3 [0].x + pointsV3 [1].x) * 0.5f + transformDownPosition.x - p.x, timeMove);}
				if (isMoveY) {this.transform.DOMoveY((pointsV3 [0].y + pointsV3 [1].y) * 0.5f + transformDownPosition.y - p.y, timeMove);}
			}
		}


		if (Input.touchCount >=2 && pointsV3 [1] != Vector3.zero && pointsV3[0] != Vector3.zero) {

			if (isRotation) {
				// a is the current angle of the line between the fingers and o is its angle at the
				// start. The object turns by a minus o from its rotation at drag start.
				float a = Mathf.Atan2 (pointsV3 [0].y - pointsV3 [1].y, pointsV3 [0].x - pointsV3 [1].x) * Mathf.Rad2Deg;
				float o = Mathf.Atan2 (pointsStartV3 [0].y - pointsStartV3 [1].y, pointsStartV3 [0].x - pointsStartV3 [1].x) * Mathf.Rad2Deg;
				this.transform.DOLocalRotate (new Vector3 (0, 0, transformDownRotation.z + a - o),timeMove);
			}

			if (isScale) {
				// For example, base scale 1 with finger distance going from 2 to 4 at sensitivity
				// 0.1 gives 1.2, which is then clamped to minScale..maxScale.
				float d = transformDownScale + (Vector2.Distance (pointsV3 [0], pointsV3 [1]) - Vector2.Distance (pointsStartV3 [0], pointsStartV3 [1])) * sensitivityScale;
				this.transform.DOScale (Mathf.Clamp (d, minScale, maxScale), timeMove);
			}
		}
	}

	public void OnPointerUp(PointerEventData eventData){
	}

	public void OnEndDrag(PointerEventData eventData){
		// Zeroing the lifted pointer's slots takes it out of the one-finger and two-finger checks
		// in OnDrag.
		if (eventData.pointerId == 0) {
			pointsV3 [0] = Vector3.zero;
			pointsStartV3 [0] = Vector3.zero;
		}
		if (eventData.pointerId == 1) {
			pointsV3 [1] = Vector3.zero;
			pointsStartV3 [1] = Vector3.zero;
		}
	}

	private Vector3 Pos(PointerEventData e){
		return camera.ScreenToWorldPoint(e.position);
	}
}
