/*
 * Binds a button to one Preferences toggle, chosen by type. Each click flips the toggle, and every
 * value change redraws the button. Subscriptions are made on enable and cleared on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;
using System;

public class VButtonSwitch : MonoBehaviour {

	public enum ButtonType {sound, camera, vibro, light};
	public ButtonType type;

	public List<Sprite> spriteList;
	private Button btn;
	private CompositeDisposable dis;

	private void OnEnable () {

		dis = new CompositeDisposable ();

		btn = GetComponent<Button> ();

		if (type == ButtonType.sound) {
			rxBtn (Preferences.soundEnabled);
		} else if (type == ButtonType.camera) {
			rxBtn (Preferences.cameraEnabled);
		} else if (type == ButtonType.vibro) {
			rxBtn (Preferences.vibrationEnabled);
		} else if (type == ButtonType.light) {
			rxBtn (Preferences.lightEnabled);
		}

	}

	private void rxBtn(BoolReactiveProperty typeEnable){

			btn.OnClickAsObservable ()
				.Subscribe (_ => {
					VSound.Tap();
					typeEnable.Value = !typeEnable.Value;
				})
				.AddTo (dis);

			typeEnable
				.Subscribe (b => {
			if (spriteList.Count > 1) {
				// With two or more sprites, index 1 shows on and index 0 shows off. Otherwise off
				// is shown by tinting the image to half gray.
				btn.image.sprite = spriteList [b ? 1 : 0];
			} else {
				btn.image.color = new Color (b ? 1f : 0.5f, b ? 1f : 0.5f, b ? 1f : 0.5f);
			}
				})
				.AddTo (dis);
		
	}

	private void OnDisable(){
		dis.Clear ();
	}
}
