/*
 * Confirmation window for the inspector-defined items. OpenWindow stores the clicked element,
 * fills the texts and one background image from it, and focuses No. Yes hands the element's
 * storeId and this window to the purchaser and closes at once. SuccessCompleted later reads the
 * still-stored myElement, so it relies on OpenWindow having set it. Eyecoins or keys credit value
 * to the player character; anything else goes through GetReward, which unlocks one random weapon
 * upgrade, pet upgrade or skin. Either way a message shows for five seconds and upgrades are
 * saved.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SmartLocalization;
using DG.Tweening;

public class SkinShopSpecialWindow : MonoBehaviour {

	public string skinKey;
	public Image bgImg;
	public GameObject mainWindow;
	[Space]
	public TextMeshProUGUI skinTitle;
	public TextMeshProUGUI skinDescription;
	public TextMeshProUGUI skinPrice;
	public Image skinImg;
	[Space]
	public GameObject scrollPanel;
	public TextMeshProUGUI scrollPanelText;
	[Space]
	public Button yesBtn;
	public Button noBtn;
	[Space]
	public Image eyecoinBG;
	public Image keyBG;
	public Image scrollBG;

	[Space]
	public Image normalFrameImg;
	public Image packFrameImg;
	public Image legendaryFrameImg;
	public Image epicFrameImg;


	private SkinShopEyecoinElement myElement;

	private Image[] framesImg = new Image[4];


	// Use this for initialization
	void Start () {
		framesImg [0] = normalFrameImg;
		framesImg [1] = epicFrameImg;
		framesImg [2] = legendaryFrameImg;
		framesImg [3] = packFrameImg;

		bgImg.gameObject.SetActive (false);
		mainWindow.SetActive (false);
		scrollPanel.SetActive (false);
	}

	public void OpenWindow(SkinShopEyecoinElement shopElement) {
		bgImg.gameObject.SetActive (true);
		mainWindow.SetActive (true);

		myElement = shopElement;

		UpdateState ();

		noBtn.Select ();
	}

	public void CloseWindow() {
		bgImg.gameObject.SetActive (false);
		mainWindow.SetActive (false);

		// Returns selection to the card that opened the window. myElement stays set after closing.
		if(myElement!=null) {
			myElement.GetComponent<Button>().Select();
		}
	}

	public void OnYesBtnClick() {
		HellgateHud.Instance.purchaser.BuyConsumable (myElement.storeId, this);
		// Closes without waiting for the purchase result.
		CloseWindow ();
	}

	public void SuccessCompleted() {

		if (myElement.isEyecoin) {
			GameController.Instance.player.plCharacter.AddEyecoinsPremium (myElement.value);
			ShowMessage (LanguageManager.Instance.GetTextValue ("The purchase has been completed successfully"));
		} else if (myElement.isKey) {
			GameController.Instance.player.plCharacter.AddKeys (myElement.value);
			ShowMessage (LanguageManager.Instance.GetTextValue ("The purchase has been completed successfully"));
		} else {
			string rText = GetReward ();

			string tempText = LanguageManager.Instance.GetTextValue ("rewardFound");
			// The reward description replaces the # placeholder in the localized rewardFound text.
			tempText = tempText.Replace ("#", rText);

			ShowMessage (tempText);
		}

		UpgradesManager.Instance.SaveCurrUpgrades ();
	}

	public void ShowMessage(string message) {
		scrollPanelText.text = message;
		scrollPanel.SetActive (true);
		// Each call schedules its own hide. A timer from an earlier message can therefore hide a
		// newer one before its five seconds are up.
		DOVirtual.DelayedCall (5.0f, () => {
			scrollPanel.SetActive(false);
		});
	}

	public void OnNoBtnClick() {
		CloseWindow ();
	}

	public void UpdateState() {
		skinTitle.text = LanguageManager.Instance.GetTextValue(myElement.nameKey);
		skinDescription.text = LanguageManager.Instance.GetTextValue(myElement.descriptionKey);

		skinPrice.text = LanguageManager.Instance.GetTextValue ("skinShopPrice");
		// The localized skinShopPrice template carries a %price% placeholder, filled here with the
		// element's price string.
		skinPrice.text = skinPrice.text.Replace ("%price%", myElement.price);

		skinImg.sprite = myElement.img;

		// The chained assignment clears all three backgrounds. The checks below then enable at
		// most one, with eyecoin taking priority over key and key over scroll.
		eyecoinBG.enabled=
			keyBG.enabled=
			scrollBG.enabled=false;

		if (myElement.isEyecoin) {
			eyecoinBG.enabled=true;
		} else if (myElement.isKey) {
			keyBG.enabled=true;
		} else if (myElement.isScroll) {
			scrollBG.enabled=true;
		}
	}

	/// <summary>
	/// Unlocks one random reward and returns its localized description, or an empty string if
	/// nothing could be unlocked.
	/// </summary>
	private string GetReward() {
		string finalText = string.Empty;

		float upgradePersent = 50;
		float skinPersent = 50;

		WeaponUpgrade weaponUpgrade = UpgradesManager.Instance.GetRandomAvailableWeaponUpgrade ();
		PetUpgrade petUpgrade = UpgradesManager.Instance.GetRandomAvailablePetUpgrade ();
		SkinData skin = UpgradesManager.Instance.GetRandomAvailableSkin ();

		// Odds default to 50/50. With no upgrade left, all odds go to skins; else, with no skin
		// left, all go to upgrades. If all three are null, neither branch below unlocks anything.
		if (weaponUpgrade == null && petUpgrade == null) {
			upgradePersent = 0;
			skinPersent = 100;
		} else if (skin == null) {
			upgradePersent = 100;
			skinPersent = 0;
		}

		//Randomotizzo un numero percentuale
		float persent = UnityEngine.Random.value * 100;
		//Se è minore della percentuale di trovare una upgrade allora provo a trovare un'upgrade disponibile (se ce n'è disponibile)
		if (persent < upgradePersent) {
			if (weaponUpgrade != null && petUpgrade != null) {
				// When both upgrade kinds are available they split evenly: a roll above 50 gives
				// the weapon, otherwise the pet.
				float secondPersent = UnityEngine.Random.value * 100;
				if (secondPersent > 50) {
					weaponUpgrade.blocked = false;
					finalText = LanguageManager.Instance.GetTextValue ("a weapon upgrade") + ": <b>" + weaponUpgrade.GetI18nName () + "</b>";
				} else {
					petUpgrade.blocked = false;
					finalText = LanguageManager.Instance.GetTextValue ("a pet upgrade") + ": <b>" + petUpgrade.GetI18nName () + "</b>";
				}
			} else if (weaponUpgrade != null) {
				weaponUpgrade.blocked = false;
				finalText = LanguageManager.Instance.GetTextValue ("a weapon upgrade") + ": <b>" + weaponUpgrade.GetI18nName () + "</b>";
			} else if (petUpgrade != null) {
				petUpgrade.blocked = false;
				finalText = LanguageManager.Instance.GetTextValue ("a pet upgrade") + ": <b>" + petUpgrade.GetI18nName () + "</b>";
			}
		} else if (persent < (upgradePersent + skinPersent) && skin != null) {
			skin.blocked = false;
			finalText = LanguageManager.Instance.GetTextValue ("the skin") + ": <b>" + skin.GetI18nName () + " (" + skin.GetI18nType () + ")</b>";
		}

		SaveData sd = GameController.Instance.persistenceController.saveData;
		// Copies the current key count into the save data before the upgrades are saved.
		sd.keys = GameController.Instance.player.plCharacter.currKeys;

		UpgradesManager.Instance.SaveCurrUpgrades ();

		return finalText;
	}
}
