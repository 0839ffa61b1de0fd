/*
 * One node of the weapon upgrade tree, bound by upgradeKey to a WeaponUpgrade from
 * UpgradesManager. UpdateUI shows the lock overlay for blocked upgrades, keeps the closed cover
 * until max level and marks the one that is selected. SetSelected toggles the cursor highlight
 * that WeaponUpgradeHud drives.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WeaponBlockUI : MonoBehaviour
{
    public string upgradeKey;
    public string parentUpgradeKey;
    public GameObject closed;
    public GameObject blocked;
    public Image backgroundSelected;
    public Image backgroundUpgradeSelected;
    public TextMeshProUGUI amountText;

    private WeaponUpgrade upgradeInfo;

    void Awake()
    {
        // Looked up once and then redrawn, so the block shows its state as soon as it wakes.
        upgradeInfo = UpgradesManager.Instance.GetWeaponUpgradeByKey(upgradeKey);
        UpdateUI();
    }

    public WeaponUpgrade GetUpgradeObj()
    {
        return upgradeInfo;
    }

    public void SetCurrentUpgrade()
    {
        HellgateHud.Instance.weaponUpgrades.SetCurrentUpgrade(this);
    }

    public void UpdateUI()
    {
        // Cleared first so the indicator ends up on only for unblocked, selected upgrades.
        backgroundUpgradeSelected.enabled = false;
        if (upgradeInfo.blocked)
        {
            blocked.SetActive(true);
            closed.SetActive(true);
        }
        else
        {
            blocked.SetActive(false);
            // For example, level 2 of max 3 keeps the cover, and level 3 removes it.
            if (upgradeInfo.currentLevel < upgradeInfo.maxLevel)
            {
                closed.SetActive(true);
            }
            else
            {
                closed.SetActive(false);
            }

            if (upgradeInfo.selected)
            {
                backgroundUpgradeSelected.enabled = true;
            }
        }
    }

    public void SetSelected(bool selected)
    {
        if (selected)
        {
            backgroundSelected.enabled = true;
        }
        else
        {
            backgroundSelected.enabled = false;
        }
    }
}
