/*
 * Shows a purchasable eyecoin, key or scroll item whose data comes from inspector fields rather
 * than a manager. UpdateState writes the localized title and either the price or the bought
 * marker. It then shows either the offer look (background, cyan title, pulsing badge, offer frame)
 * or the normal frame. Clicking an unblocked item passes this component itself to the special
 * purchase window, which reads its fields.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;
using DG.Tweening;

public class SkinShopEyecoinElement : MonoBehaviour, ISelectHandler, IDeselectHandler {

	[Header("Eyecoin Item Data")]
	public bool blocked;
	public bool isOffer;
	[Space]
	public string nameKey;
	public string descriptionKey;
	public string storeId;
	public string price;
	public Sprite img;
	[Space]
	public bool isEyecoin;
	public bool isKey;
	public bool isScroll;
	[Space]
	public int value;
	[Header("Inner data")]
	public TextMeshProUGUI skinTitle;
	public Image skinImg;

	[Space]
	public GameObject boughtGO;
	public GameObject priceGO;
	public TextMeshProUGUI priceText;

	[Space]
	public Image packBgImg;
	public Image selectedImg;
	public RectTransform offer;

	[Space]
	public Image normalFrameImg;
	public Image offerFrameImg;



	private bool started;

	private Image[] framesImg = new Image[2];


	// Use this for initialization
	void Start () {
		framesImg [0] = normalFrameImg;
		framesImg [1] = offerFrameImg;

		selectedImg.DOFade (0f, 0f);

		UpdateState ();
	}

	void OnEnable() {
		// Skipped until UpdateState has run once. OnEnable can run before Start, when framesImg
		// still holds null entries and the frame loop would fail.
		if(started) {
			UpdateState();
		}
	}

	public void OnSelect(BaseEventData eventData) {
		selectedImg.DOFade (1f, 0.25f);
	}

	public void OnDeselect(BaseEventData eventData) {
		selectedImg.DOFade (0f, 0.25f);
	}

	public void OnClick() {
		if(!blocked) {
			HellgateHud.Instance.skinUpgrades.skinWindowSpecialManager.OpenWindow (this);
		}
		else {
		}
	}

	public void UpdateState() {
		skinTitle.text = LanguageManager.Instance.GetTextValue(nameKey);
		skinImg.sprite = img;

		// Here blocked means already bought, the opposite of SkinData.blocked on skin cards: true
		// shows the bought marker.
		if (blocked) {
			boughtGO.SetActive (true);
			priceGO.SetActive (false);
		}
		else {
			boughtGO.SetActive (false);
			priceText.text = price + " €";
			priceGO.SetActive (true);
		}

		foreach (Image frame in framesImg) {
			frame.gameObject.SetActive (false);
		}
		packBgImg.gameObject.SetActive (false);
		offer.gameObject.SetActive(false);
		if (isOffer) {
			packBgImg.gameObject.SetActive (true);
			skinTitle.color = Color.cyan;
			offerFrameImg.gameObject.SetActive (true);
			offer.gameObject.SetActive(true);
			// Kills any running scale tween and resets the scale, so repeated refreshes neither
			// stack pulses nor start from an enlarged size.
			offer.DOKill();
			offer.localScale = Vector3.one;
			offer.DOScale(Vector3.one*1.25f, 0.5f)
				.SetLoops(-1, LoopType.Yoyo);
		}
		else {
			normalFrameImg.gameObject.SetActive (true);
		}

		started = true;
	}
}
