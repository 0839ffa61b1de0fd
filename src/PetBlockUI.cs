/*
 * Represents one pet upgrade in the pet shop. On Awake it looks up its PetUpgrade by upgradeKey
 * and draws its overlays. Clicks are forwarded to the pet upgrade HUD reached through
 * HellgateHud.Instance.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PetBlockUI : MonoBehaviour
{
    public string upgradeKey;
    public string parentUpgradeKey;

    public GameObject closed;
    public GameObject blocked;
    public Image backgroundSelected;
    public Image backgroundUpgradeSelected;
    public TextMeshProUGUI amountText;

    private PetUpgrade upgradeInfo;

    private void Awake()
    {
        upgradeInfo = UpgradesManager.Instance.GetPetUpgradeByKey(upgradeKey);
        UpdateUI();
    }

    public PetUpgrade GetUpgradeObj()
    {
        return upgradeInfo;
    }

    public void SetCurrentUpgrade()
    {
        HellgateHud.Instance.petUpgrades.SetCurrentUpgrade(this);
    }

    public void UpdateUI()
    {
        // Cleared first, so the selected-upgrade background shows only for an unblocked upgrade
        // whose selected flag is set.
        backgroundUpgradeSelected.enabled = false;

        if (upgradeInfo.blocked)
        {
            blocked.SetActive(true);
            closed.SetActive(true);
        }
        else
        {
            blocked.SetActive(false);
            // The closed overlay hides only once the upgrade reaches maxLevel; below that it stays
            // visible, as it does for a blocked upgrade.
            if (upgradeInfo.currentLevel >= upgradeInfo.maxLevel)
            {
                closed.SetActive(false);
            }
            else
            {
                closed.SetActive(true);
            }

            if (upgradeInfo.selected)
                backgroundUpgradeSelected.enabled = true;
        }
    }

    public void SetSelected(bool selected)
    {
        // This is only the focus highlight; the upgrade's own selected flag is drawn by
        // backgroundUpgradeSelected.
        if (selected)
            backgroundSelected.enabled = true;
        else
            backgroundSelected.enabled = false;
    }
}
