/*
 * Shows a device camera feed in a RawImage, rotated and sized each frame to the feed's rotation
 * angle and aspect ratio. On enable it waits one end of frame and then starts the camera through
 * PlayCamera. PlayCamera checks Android camera permission, creates the WebCamTexture on demand and
 * picks the front or back device when more than one exists. Disabling stops the feed and blacks
 * out the image, and getPhoto copies the current frame into a new Texture2D.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Android;
using UniRx;
using System;
using UniRx.Triggers;
using System.Net.Mime;
using System.Linq;

[RequireComponent (typeof (AspectRatioFitter))]
public class VWebCamera : MonoBehaviour {
    public RawImage rawImage;
    private WebCamTexture cameraTexture;
    private RectTransform rectTransform;
    private AspectRatioFitter aspectRatioFitter;
    [HideInInspector] public bool isOneCam = true;
    private WebCamDevice[] devices;
    public bool ifFrontCam;
    public BoolReactiveProperty isPlaying;

    private void Awake () {
        devices = WebCamTexture.devices;
        isOneCam = devices.Length < 2;
        rectTransform = GetComponent<RectTransform> ();
        aspectRatioFitter = GetComponent<AspectRatioFitter> ();
        rawImage = GetComponent<RawImage> ();
    }

    public void SwitchCamera (bool isFront = false) {
        if (this.devices.Length < 2 || this.cameraTexture == null) return;

        foreach (var device in devices) {
            // Each device whose facing matches isFront restarts the texture on that device, so
            // with several matches the last one is left playing.
            if (device.isFrontFacing && isFront || !device.isFrontFacing && !isFront) {
                this.cameraTexture.Stop ();
                this.cameraTexture.deviceName = device.name;
                this.ifFrontCam = isFront;
                this.cameraTexture.Play ();
                this.rawImage.texture = this.cameraTexture;
            }
        }

    }

    public void PlayCamera (bool play = true) {
        // A stop request is dropped when camera permission is missing.
        if (!UniAndroidPermission.IsPermitted (AndroidPermission.CAMERA) && play == false) return;

        // When permission is still missing, this returns false after starting the request; if the
        // request is granted, the callback calls PlayCamera(true) again.
        if (RequestPermissionCamera () == false) return;

        if (cameraTexture == null) cameraTexture = new WebCamTexture ();

        rawImage.texture = cameraTexture;

        if (cameraTexture != null) {

            if (play == true && cameraTexture.isPlaying == false) {

                if (this.isOneCam) {
                    cameraTexture.Play ();
                } else {
                    SwitchCamera (ifFrontCam);
                }
                rawImage.color = Color.white;
                isPlaying.Value = true;
            } else if (play == false && cameraTexture.isPlaying == true) {
                cameraTexture.Stop ();
                // Dropping the texture on stop means the next start creates a new one on the
                // default device.
                cameraTexture = null;
                isPlaying.Value = false;
            }
        }
    }

    public Texture2D getPhoto () {
        if (cameraTexture != null) {
            var image = new Texture2D (cameraTexture.width, cameraTexture.height);
            image.SetPixels (cameraTexture.GetPixels ());
            image.Apply ();
            return image;
        }
        return null;
    }

    private void OnEnable () {
        Observable.EveryEndOfFrame ().Take (1).Subscribe (_ => {
            PlayCamera (true);
        }).AddTo (this);
    }
    private void OnDisable () {
        if (cameraTexture != null) {
            rawImage.color = Color.black;
            cameraTexture.Stop ();
         
        }
    }
    private void UpdateCameraBackground () {
        if (cameraTexture == null || isPlaying.Value == false) return;

        int rotationAngle = cameraTexture.videoRotationAngle;

        // Turns the image against the feed's rotation and flips it about Y for the front camera.
        // The ratio lets the AspectRatioFitter match the feed; 1280 by 720 gives about 1.78.
        rectTransform.localEulerAngles = new Vector3 (0, this.ifFrontCam ? 180 : 0, -rotationAngle);

        int width = cameraTexture.width;
        int height = cameraTexture.height;
        float ratio = width / (float) height;

        aspectRatioFitter.aspectRatio = ratio;

    }
    private void Update () {
        UpdateCameraBackground ();
    }

    public bool RequestPermissionCamera () {
        if (UniAndroidPermission.IsPermitted (AndroidPermission.CAMERA) == true) {
            return true;
        } else {
            bool rtn = false;

            UniAndroidPermission.RequestPremission (AndroidPermission.CAMERA, () => {
                    PlayCamera (true);
                },
                () => { rtn = false; });

            return rtn;
        }
    }

}
