/*
 * Renders one skin card in the shop grid from the SkinData found by skinKey: title, rarity text,
 * icon, price or bought marker, a rarity frame, the pack background and a pulsing offer badge.
 * Start fills the frame array and resolves the skin before calling UpdateState, which depends on
 * both. Select and deselect events fade the highlight image in and out. A click on a skin that is
 * still blocked hands it to the purchase window.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class SkinShopElement : MonoBehaviour, ISelectHandler, IDeselectHandler {

	public string skinKey;
	public bool isPack;

	public TextMeshProUGUI skinTitle;
	public TextMeshProUGUI skinRarity;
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
	public Image packFrameImg;
	public Image legendaryFrameImg;
	public Image epicFrameImg;


	private SkinData mySkin;

	/// <summary>
	/// Lets UpdateState hide every frame before showing the one for the rarity. It is filled in
	/// Start because the inspector references are not yet assigned when field initializers run.
	/// </summary>
	private Image[] framesImg = new Image[4];


	// Use this for initialization
	void Start () {
		framesImg [0] = normalFrameImg;
		framesImg [1] = epicFrameImg;
		framesImg [2] = legendaryFrameImg;
		framesImg [3] = packFrameImg;

		mySkin = UpgradesManager.Instance.GetSkinByKey(skinKey);

		// A zero duration hides the highlight at once, so no card starts out looking selected.
		selectedImg.DOFade (0f, 0f);

		UpdateState ();
	}

	public void OnSelect(BaseEventData eventData) {
		selectedImg.DOFade (1f, 0.25f);
	}

	public void OnDeselect(BaseEventData eventData) {
		selectedImg.DOFade (0f, 0.25f);
	}

	public void OnClick() {
		// Only blocked (not yet owned) skins open the purchase window; clicking an owned skin does
		// nothing.
		if(mySkin.blocked) {
			HellgateHud.Instance.skinUpgrades.skinWindowManager.OpenWindow (mySkin);
		}
		else {
		}
	}

	public void UpdateState() {
		skinTitle.text = mySkin.GetI18nName ();
		skinRarity.text = mySkin.GetI18nRarity ();
		skinImg.sprite = mySkin.icon;

		// Blocked means not owned, so the price is shown; a price of 2 gives "2 €". Otherwise the
		// bought marker replaces it.
		if (mySkin.blocked) {
			boughtGO.SetActive (false);
			priceText.text = mySkin.price + " €";
			priceGO.SetActive (true);
		}
		else {
			boughtGO.SetActive (true);
			priceGO.SetActive (false);
		}

		packBgImg.gameObject.SetActive (false);
		if (isPack) {
			packBgImg.gameObject.SetActive (true);
		}

		foreach (Image frame in framesImg) {
			frame.gameObject.SetActive (false);
		}

		// Pack rarity tints the title instead of the rarity text. Unknown rarities fall back to
		// the normal frame.
		switch(mySkin.skinRarity) {
		case RarityType.Normal:
			skinRarity.color = Color.black;
			normalFrameImg.gameObject.SetActive (true);
			break;
		case RarityType.Epic:
			skinRarity.color = Color.magenta;
			epicFrameImg.gameObject.SetActive (true);
			break;
		case RarityType.Legendary:
			skinRarity.color = Color.yellow;
			legendaryFrameImg.gameObject.SetActive (true);
			break;
		case RarityType.Pack:
			skinTitle.color = Color.cyan;
			packFrameImg.gameObject.SetActive (true);
			break;
		default:
			normalFrameImg.gameObject.SetActive (true);
			break;
		}

		offer.gameObject.SetActive(false);
		if(mySkin.isOffer) {
			offer.gameObject.SetActive(true);
			offer.DOScale(Vector3.one*1.25f, 0.5f)
				.SetLoops(-1, LoopType.Yoyo);

			// Offers blank the rarity label that was set at the top of this method.
			skinRarity.text = string.Empty;
		}
	}
}
