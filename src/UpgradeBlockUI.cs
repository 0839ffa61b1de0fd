/*
 * Represents one node of the upgrade tree. It binds to a TreeUpgrade by upgradeKey, and optionally
 * to a parent by parentUpgradeKey. It draws the closed and blocked overlays and the level counter,
 * and recomputes the upgrade's blocked flag on every redraw. Outside handhelds, selecting the node
 * scrolls the tree to it and hands it to the personal upgrade HUD, whose buy flow reads and writes
 * buyReady.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class UpgradeBlockUI : MonoBehaviour, UnityEngine.EventSystems.ISelectHandler
{
    public string upgradeKey;
    public string parentUpgradeKey;

    public GameObject closed;
    public GameObject blocked;
    public Image backgroundSelected;
    public TextMeshProUGUI amountText;

    private TreeUpgrade upgradeInfo;
    private TreeUpgrade parentUpgradeInfo;

    /// <summary>
    /// Read and toggled by PersonalUpgradeHud.SetCurrentUpgrade; when true, the next confirm on
    /// this already-selected block buys.
    /// </summary>
    public bool buyReady = true;

    void Awake()
    {
        upgradeInfo = UpgradesManager.Instance.GetTreeUpgradeByKey(upgradeKey);
        // An empty parent key marks a root node, which is never blocked.
        if (!string.IsNullOrEmpty(parentUpgradeKey))
        {
            parentUpgradeInfo = UpgradesManager.Instance.GetTreeUpgradeByKey(parentUpgradeKey);
        }

        UpdateUI();
    }

    public void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
    {
        // On handhelds, focus changes neither scroll the tree nor change the upgrade shown.
        if (SystemInfo.deviceType != DeviceType.Handheld)
        {
            HellgateHud.Instance.personalUpgrades.SnapTo(GetComponent<RectTransform>());
            SetCurrentUpgrade();
        }
    }

    public TreeUpgrade GetUpgradeObj()
    {
        return upgradeInfo;
    }

    public void SetCurrentUpgrade()
    {
        HellgateHud.Instance.personalUpgrades.SetCurrentUpgrade(this);
    }

    public void UpdateUI()
    {
        // The blocked flag is rebuilt on every call. A node is blocked only while its own level is
        // 0 and it has a parent whose level is also 0; owning at least one level keeps the node
        // open even if its parent is still at 0.
        upgradeInfo.blocked = false;
        if (upgradeInfo.currentLevel > 0)
        {
            closed.SetActive(false);
        }
        else
        {
            closed.SetActive(true);
            if (parentUpgradeInfo != null)
            {
                if (parentUpgradeInfo.currentLevel > 0)
                {
                    blocked.SetActive(false);
                }
                else
                {
                    blocked.SetActive(true);
                    upgradeInfo.blocked = true;
                }
            }
            else
            {
                blocked.SetActive(false);
            }
        }

        // The counter appears only for multi-level upgrades. With maxLevel 3, level 1 reads 1/3 in
        // white and level 3 reads MAX in red; a blocked node hides the counter.
        if (upgradeInfo.maxLevel > 1)
        {
            if (upgradeInfo.blocked)
            {
                amountText.text = string.Empty;
                amountText.rectTransform.parent.gameObject.SetActive(false);
            }
            else if (upgradeInfo.currentLevel >= upgradeInfo.maxLevel)
            {
                amountText.rectTransform.parent.gameObject.SetActive(true);
                amountText.text = "MAX";
                amountText.color = Color.red;
            }
            else
            {
                amountText.rectTransform.parent.gameObject.SetActive(true);
                amountText.color = Color.white;
                amountText.text = upgradeInfo.currentLevel.ToString() + "/" + upgradeInfo.maxLevel.ToString();
            }
        }
        else
        {
            amountText.text = string.Empty;
            amountText.rectTransform.parent.gameObject.SetActive(false);
        }
    }

    public void SetSelected(bool selected)
    {
        if (selected)
            backgroundSelected.enabled = true;
        else
            backgroundSelected.enabled = false;
    }
}
