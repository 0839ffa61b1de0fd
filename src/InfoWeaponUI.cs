/*
 * Fills the weapon info panel from one WeaponUpgrade: it shows the eyecoin total, the localized
 * name and description, and one visible button out of buy, selected, select and blocked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InfoWeaponUI : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI infoText;
    public TextMeshProUGUI priceText;
    public TextMeshProUGUI scrollText;
    public TextMeshProUGUI eyecoinsNb;
    public GameObject buyButton;
    public GameObject selectedButton;
    public GameObject selectButton;
    public GameObject blockedButton;
    public Image iconImg;

    public void SetCurrentUpgrade(WeaponUpgrade upgrade)
    {
        eyecoinsNb.text = GameController.Instance.player.plCharacter.GetTotalEyecoins().ToString();
        // "0" when the upgrade is blocked, "1" otherwise.
        scrollText.text = upgrade.blocked ? "0" : "1";

        nameText.text = upgrade.GetI18nName();
        infoText.text = upgrade.GetI18nDescription();

        // Blocked takes priority, so a blocked upgrade shows only the blocked button whatever its
        // level or selection.
        if (upgrade.blocked)
        {
            buyButton.SetActive(false);
            selectedButton.SetActive(false);
            selectButton.SetActive(false);
            blockedButton.SetActive(true);
        }
        else if (upgrade.currentLevel >= upgrade.maxLevel)
        {
            // At or above maxLevel there is nothing to buy; the selected flag chooses between the
            // already-selected button and the select button.
            if (upgrade.selected)
            {
                selectedButton.SetActive(true);
                selectButton.SetActive(false);
            }
            else
            {
                selectedButton.SetActive(false);
                selectButton.SetActive(true);
            }

            buyButton.SetActive(false);
            blockedButton.SetActive(false);
        }
        else
        {
            // The cost comes from UpgradesManager for the current level and is written only when
            // the buy button is shown.
            priceText.text = UpgradesManager.Instance.CalculateCostWeaponUpgrade(upgrade).ToString();
            blockedButton.SetActive(false);
            buyButton.SetActive(true);
            selectedButton.SetActive(false);
            selectButton.SetActive(false);
        }
    }
}
