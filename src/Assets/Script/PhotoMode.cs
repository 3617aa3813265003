/*
 * Runs a photo screen that switches between a live camera feed and a still image shown in frame.
 * The still comes either from a screen capture, taken when the camera button is pressed while the
 * feed plays, or from the Android gallery. Subscriptions on the camera's isPlaying and on isPhoto
 * keep the OK, switch-camera and rotation buttons and the camera button's sprites matched to that
 * state. All of these subscriptions are held in dis and cleared in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using LukeWaffel.AndroidGallery;
using UniRx;
using DG.Tweening;
using UnityEngine.Advertisements;

public class PhotoMode : MonoBehaviour
{

	public Game game;
	public Button cameraBtn;
	public Button okBtn;
	public Button galleryBtn;
	public Button switchCamBtn;
	public Button rotationBtn;
	public Image frame;

	public GameObject loadObj;

	public List<Sprite> trashSpriteCam;
	public SpriteState trashState1;
	public SpriteState trashState2;

	CompositeDisposable dis;
	public BoolReactiveProperty isPhoto;
	CompositeDisposable disRead;


	void OnEnable ()
	{
		dis = new CompositeDisposable ();
		disRead = new CompositeDisposable ();

		if (!game.webCamera2.gameObject.activeSelf) {
			game.webCamera2.gameObject.SetActive (true);
		}
		else {
			game.webCamera2.isPlaying.Value = true;
		}
		frame.gameObject.SetActive (false);

		game.webCamera2.isPlaying
			.Subscribe (b => okBtn.gameObject.SetActive (!b)).AddTo (dis);
		game.webCamera2.isPlaying
			.Subscribe (b => switchCamBtn.gameObject.SetActive (b)).AddTo (dis);
		// The rotation button appears only when the feed is stopped and isPhoto is false, that is,
		// for a gallery image. Two subscriptions are needed so that a change in either value
		// re-evaluates it.
		game.webCamera2.isPlaying
			.Subscribe (b => rotationBtn.gameObject.SetActive (!b && !isPhoto.Value)).AddTo (dis);
		isPhoto
			.Subscribe (b => rotationBtn.gameObject.SetActive (!b && !game.webCamera2.isPlaying.Value)).AddTo (dis);
		game.webCamera2.isPlaying
			.Subscribe (b =>  {
			if (!b) {
				cameraBtn.spriteState = trashState2;
				cameraBtn.image.sprite = trashSpriteCam [1];
			}
			else {
				cameraBtn.spriteState = trashState1;
				cameraBtn.image.sprite = trashSpriteCam [0];
			}
		}).AddTo (dis);



		cameraBtn.OnClickAsObservable ()
			.Subscribe (_ => {
			VSound.Tap ();
            // The capture path hides frame and chooseCanvasGroup before TakePhoto reads the
            // screen, so neither ends up in the capture. Two frames later it restores the group
            // and deactivates the camera object.
            if (game.webCamera2.isPlaying.Value == true) {
				game.webCamera2.isPlaying.Value = false;
				frame.gameObject.SetActive (false);
				frame.transform.localRotation = Quaternion.identity;
				game.chooseCanvasGroup.alpha = 0f;
				TakePhoto ();
				Observable.TimerFrame (2).Subscribe (__ => {
					game.chooseCanvasGroup.alpha = 1f;
					game.webCamera2.gameObject.SetActive (false);

				});

				// isPhoto is set true here so that rotation stays hidden for a screen capture.
				isPhoto.Value = true;

			}
			else {
				frame.gameObject.SetActive (false);
				game.webCamera2.gameObject.SetActive (true);
				game.webCamera2.PlayCamera (true);
				isPhoto.Value = false;
			}

		}).AddTo (dis);
		okBtn.OnClickAsObservable ().Subscribe (_ => {
			VSound.Tap ();
			game.changeScreen (game.gameCanvasGroup, game.chooseCanvasGroup, 1);
		}).AddTo (dis);
		galleryBtn.OnClickAsObservable ().Subscribe (_ => {
			VSound.Tap ();
			frame.transform.localPosition = Vector3.zero;
			frame.transform.localRotation = Quaternion.identity;
			if (!RequestPermission ()) {
				return;
			}
			AndroidGallery.Instance.OpenGallery (ImageLoaded);
		}).AddTo (dis);
		switchCamBtn.OnClickAsObservable ().Subscribe (_ => {
			VSound.Tap ();
			game.webCamera2.SwitchCamera (!game.webCamera2.ifFrontCam);
			}).AddTo (dis);
		rotationBtn.OnClickAsObservable ().Subscribe (_ => {
			VSound.Tap ();
			// Rounds the current angle down to a multiple of 90 and turns 90 degrees further
			// clockwise. For example, z = 270 gives 270/90*90 - 90 = 180, and z = 0 gives -90.
			frame.transform.DOLocalRotate (Vector3.forward * ((int)frame.transform.localRotation.eulerAngles.z / 90 * 90 - 90), 0.2f);
		}).AddTo (dis);

	}
	void TakePhoto ()
	{
		// Waits for the end of the frame, then copies the whole screen into a new screen-sized
		// texture and applies it, before Create shows it.
		Observable.EveryEndOfFrame ().Take (1).SelectMany (_ => Observable.Return (new Texture2D (Screen.width, Screen.height)))
			.Do (t => t.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0))
			.Do (t => t.Apply ())
			.Subscribe (t => StartCoroutine (Create (t)));
	}

	/// <summary>
	/// Waits for one more end of frame, then shows the texture in frame as a sprite with its pivot
	/// at the bottom-left corner.
	/// </summary>
	IEnumerator Create (Texture2D texture)
	{
		yield return new WaitForEndOfFrame ();
		frame.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0, 0));
		frame.gameObject.SetActive (true);
	}

	/// <summary>
	/// Callback passed to OpenGallery. It stops the feed and clears isPhoto, so the rotation button
	/// can appear for the loaded image.
	/// </summary>
	public void  ImageLoaded ()
	{
		game.webCamera2.PlayCamera (false);
		isPhoto.Value = false;
		frame.gameObject.SetActive (true);
		frame.sprite = AndroidGallery.Instance.GetSprite ();
	}

	/// <summary>
	/// Returns true only when storage read permission is already granted. Otherwise it requests
	/// permission and returns false, and if permission is granted, its callback opens the gallery
	/// itself.
	/// </summary>
	public bool RequestPermission ()
	{
		if (UniAndroidPermission.IsPermitted (AndroidPermission.READ_EXTERNAL_STORAGE)) {
			return true;
		}
		bool rtn = false;
		UniAndroidPermission.RequestPremission (AndroidPermission.READ_EXTERNAL_STORAGE, () => AndroidGallery.Instance.OpenGallery (ImageLoaded), () => rtn = false);
		return rtn;
	}

	void OnDisable ()
	{
		dis.Clear ();
		disRead.Clear ();
	}

}
