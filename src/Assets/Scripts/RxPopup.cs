using UnityEngine;
using UnityEngine.UI;
using UniRx;
#if UNITY_ANDROID
using UnityEngine.Advertisements;
#endif

public class RxPopup : MonoBehaviour {

	#if UNITY_ANDROID
	public Text messageText;

	public BoolReactiveProperty isPressedOkBtn;
	public ISubject<ShowResult> getResult = new Subject<ShowResult>();

	[HideInInspector]
	public int typePopup;
	public CompositeDisposable disPopup;

	public void init(int num = 0, int cost = 0){ 
		if (disPopup == null) {
			disPopup = new CompositeDisposable ();
		} else {
			disPopup.Clear ();
		}
		this.gameObject.SetActive (true);
		isPressedOkBtn.Value = false;

		typePopup = num;

		int coin = Game.instance.db.coinForAds;
		int money = 0;

		if (Application.systemLanguage == SystemLanguage.Russian) {
			if (num == 0) {
				messageText.text = "Посмотреть рекламу и получить <b>" + coin + "</b> монет?";
			}
			if (num == 1) {
				messageText.text = "Не хватает <b>" + (cost - money) + "</b> монет.\nПосмотреть рекламу и получить <b>" + coin + "</b> монет?";
			}
			if (num == 2) {
				messageText.text = "Купить выбранный элемент за <b>" + (cost) + "</b> монет?";
			}
			if (num == 3) {
				messageText.text = "Открыть новый элемент за просмотр рекламы?";
			}
		} else {
			if (num == 0) {
				messageText.text = "View ads and get <b>" + coin + "</b> coins?";
			}
			if (num == 1) {
				messageText.text = "Not enough <b>" + (cost - money) + "</b> coins.\nView ads and get <b>" + coin + "</b> coins?";
			}
			if (num == 2) {
				messageText.text = "Buy the selected item for <b>" + (cost) + "</b> coins?";
			}
			if (num == 3) {
				messageText.text = "Open new element for viewing ads?";
			}

		}

	}

	public void OnClosePopupButton(){
		VSound.Tap ();
		gameObject.SetActive (false);
	}

	public void OnOkPopupButton(){
		VSound.Tap ();
		if (typePopup == 2) {
			isPressedOkBtn.Value = true;
		} else {
			Advertisement.Show ("rewardedVideo", new ShowOptions { resultCallback = result => getResult.OnNext (result) });
		}
	}

	private void show_add_test(){
		GameObject canvas = new GameObject ();
		canvas.AddComponent<Canvas> ();
		canvas.GetComponent<Canvas> ().renderMode = RenderMode.ScreenSpaceOverlay;

		GameObject img = new GameObject ();
		img.transform.SetParent (canvas.transform);
		img.AddComponent<Image> ();
		img.GetComponent<RectTransform>().anchorMin = Vector2.zero;
		img.GetComponent<RectTransform>().anchorMax = Vector2.one;
		img.transform.localPosition = Vector3.zero;
		img.GetComponent<Image> ().color = new Color (0, 0, 0, 0.9f);

		GameObject txt = new GameObject ();
		txt.transform.SetParent (canvas.transform);
		txt.AddComponent<Text> ();
		txt.transform.localScale = Vector3.one;
		txt.transform.localPosition = Vector3.zero;
		txt.GetComponent<RectTransform>().anchorMin = Vector2.zero;
		txt.GetComponent<RectTransform>().anchorMax = Vector2.one;
		txt.GetComponent<Text>().font = Resources.GetBuiltinResource<Font>("Arial.ttf");
		txt.GetComponent<Text>().text = "ADS SHOW";
		txt.GetComponent<Text>().fontSize = 50;
		txt.GetComponent<Text>().color = Color.green;
		txt.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		Destroy (canvas, 1);
	}
	#endif
}
