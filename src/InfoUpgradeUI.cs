/*
 * Fills the tree-upgrade info panel from one TreeUpgrade: eyecoin total, localized name and
 * description, icon, and one of the buy, bought or blocked buttons. Outside handhelds the buy
 * button pulses while the upgrade can be bought. CanBuy lets PersonalUpgradeHud read back whether
 * the last upgrade shown was in the buy state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class InfoUpgradeUI : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI infoText;
    public TextMeshProUGUI priceText;
    public TextMeshProUGUI eyecoinsNb;
    public GameObject buyButton;
    public GameObject boughtButton;
    public GameObject blockedButton;
    public Image iconImg;

    public void SetCurrentUpgrade(TreeUpgrade upgrade)
    {
        eyecoinsNb.text = GameController.Instance.player.plCharacter.GetTotalEyecoins().ToString();

        nameText.text = upgrade.GetI18nName();
        infoText.text = upgrade.GetI18nDescription();
        iconImg.sprite = upgrade.icon;

        // The three branches are exclusive: blocked first, then at or above maxLevel, otherwise
        // buyable.
        if (upgrade.blocked)
        {
            buyButton.SetActive(false);
            boughtButton.SetActive(false);
            blockedButton.SetActive(true);
        }
        else if (upgrade.currentLevel >= upgrade.maxLevel)
        {
            buyButton.SetActive(false);
            boughtButton.SetActive(true);
            blockedButton.SetActive(false);
        }
        else
        {
            priceText.text = UpgradesManager.Instance.CalculateCostTreeUpgrade(upgrade).ToString();
            blockedButton.SetActive(false);
            buyButton.SetActive(true);
            boughtButton.SetActive(false);

            if (SystemInfo.deviceType != DeviceType.Handheld)
            {
                // Killing the running tween and resetting the scale to 1 stops repeated calls from
                // stacking pulses or starting from a mid-pulse scale. The pulse then swings
                // between scale 1 and 1.075 every 0.25 seconds, with no end.
                buyButton.GetComponent<RectTransform>().DOKill();
                //fix if you bought and selected again
                buyButton.transform.localScale = Vector3.one;
                buyButton.GetComponent<RectTransform>().DOScale(Vector2.one * 1.075f, 0.25f).SetLoops(-1, LoopType.Yoyo);
            }
        }
    }

    public bool CanBuy()
    {
        // True only when the last SetCurrentUpgrade took the buy branch, meaning the upgrade was
        // not blocked and its currentLevel was below maxLevel.
        return buyButton.activeSelf;
    }
}
