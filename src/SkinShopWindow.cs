/*
 * Purchase window for a single SkinData. OpenWindow stores the skin, fills name, description,
 * type, rarity, price and rarity frame, and focuses No. Yes sends the skin's storeId and this
 * window to the purchaser as a non-consumable and closes. SuccessCompleted unlocks the stored
 * skin, refreshes the shop cards, rebuilds and saves the paid-skins list, then shows a
 * confirmation for five seconds. Closing returns selection, through the HUD, to the card of the
 * last opened skin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;
using DG.Tweening;

public class SkinShopWindow : MonoBehaviour {

	public string skinKey;
	public Image bgImg;
	public GameObject mainWindow;
	[Space]
	public GameObject scrollPanel;
	public TextMeshProUGUI scrollPanelText;
	[Space]
	public TextMeshProUGUI skinTitle;
	public TextMeshProUGUI skinDescription;
	public TextMeshProUGUI skinType;
	public TextMeshProUGUI skinRarity;
	public TextMeshProUGUI skinPrice;
	public Image skinImg;
	[Space]
	public Button yesBtn;
	public Button noBtn;

	[Space]
	public Image normalFrameImg;
	public Image packFrameImg;
	public Image legendaryFrameImg;
	public Image epicFrameImg;


	private SkinData mySkin;

	/// <summary>
	/// Filled in Start so UpdateState can hide every frame before enabling the one for the rarity.
	/// </summary>
	private Image[] framesImg = new Image[4];


	// Use this for initialization
	void Start () {
		framesImg [0] = normalFrameImg;
		framesImg [1] = epicFrameImg;
		framesImg [2] = legendaryFrameImg;
		framesImg [3] = packFrameImg;

		bgImg.gameObject.SetActive (false);
		mainWindow.SetActive (false);
	}

	public void OpenWindow(SkinData newSkin) {
		bgImg.gameObject.SetActive (true);
		mainWindow.SetActive (true);

		mySkin = newSkin;

		UpdateState ();

		noBtn.Select ();
	}

	public void CloseWindow() {
		bgImg.gameObject.SetActive (false);
		mainWindow.SetActive (false);

		if(mySkin!=null) {
			HellgateHud.Instance.skinUpgrades.SelectSkinElement(mySkin);
		}
	}

	public void OnYesBtnClick() {
		HellgateHud.Instance.purchaser.BuyNonConsumable (mySkin.storeId, this);
		CloseWindow ();
	}

	public void SuccessCompleted() {
		// This must come first: the shop refresh and the save loop below both read blocked.
		mySkin.blocked = false;

		HellgateHud.Instance.skinUpgrades.UpdateShopElements ();

		//Salvataggio
		List<SkinData> skins = UpgradesManager.Instance.skins;

		// The list is cleared and rebuilt from every skin, so it records each skin's current
		// blocked state, not only the bought ones.
		GameController.Instance.persistenceController.saveSkinsData.paidSkins.Clear();

		foreach (SkinData skin in skins) {
			SavedUpgrade savedUpgrade = new SavedUpgrade (skin.nameKey, 0, skin.blocked, false);
			GameController.Instance.persistenceController.saveSkinsData.paidSkins.Add(savedUpgrade);
		}

		GameController.Instance.persistenceController.SaveSkinsData ();

		ShowMessage (LanguageManager.Instance.GetTextValue ("The purchase has been completed successfully"));
	}

	public void ShowMessage(string message) {
		scrollPanelText.text = message;
		scrollPanel.SetActive (true);
		DOVirtual.DelayedCall (5.0f, () => {
			scrollPanel.SetActive(false);
		});
	}

	public void OnNoBtnClick() {
		CloseWindow ();
	}

	public void UpdateState() {
		skinTitle.text = mySkin.GetI18nName ();
		skinDescription.text = mySkin.GetI18nDescription ();
		skinType.text = mySkin.GetI18nType ();
		skinRarity.text = mySkin.GetI18nRarity ();

		skinPrice.text = LanguageManager.Instance.GetTextValue ("skinShopPrice");
		// The price goes through ToString before it replaces %price% in the localized template.
		skinPrice.text = skinPrice.text.Replace ("%price%", mySkin.price.ToString());

		skinImg.sprite = mySkin.icon;

		foreach (Image frame in framesImg) {
			frame.gameObject.SetActive (false);
		}

		// Same mapping as the shop card: Pack tints the title cyan, and unknown values use the
		// normal frame.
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
	}
}
