/*
 * Runs the tree-upgrade shop. Opening it stops the player from moving and acting and switches the
 * game to inMenu; closing it, by a call or by the Power, Escape or Start action, restores inGame.
 * Each UpgradeBlockUI routes into SetCurrentUpgrade, which shows that block in the shared
 * InfoUpgradeUI. Outside handhelds, confirming the same block again turns into a purchase.
 * BuySelectedUpgrade spends eyecoins, raises the level, reapplies upgrades, saves every block and
 * redraws all of them. All of these methods share the selectedUpgrade field.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;
using DG.Tweening;

public class PersonalUpgradeHud : MonoBehaviour
{
    public GameObject mainPanel;
    public InfoUpgradeUI infoPanel;
    public List<UpgradeBlockUI> treeUpgradesUI;
    public RectTransform contentPanel;
    public UnityEngine.UI.ScrollRect scrollRect;

    [HideInInspector]
    public bool isOpened;

    /// <summary>
    /// The block currently shown in the info panel. UnselectUpgrades sets it to null, and
    /// BuySelectedUpgrade then does nothing.
    /// </summary>
    private UpgradeBlockUI selectedUpgrade;

    void Start()
    {
        mainPanel.SetActive(false);
        infoPanel.gameObject.SetActive(false);
    }

    void Update()
    {
        if (isOpened)
        {
            // Any one of the three actions closes the shop; it is checked once per frame and only
            // while the shop is open.
            if (GameController.Instance.player.inputHandler.playerActions.Power.WasPressed || GameController.Instance.player.inputHandler.playerActions.Escape.WasPressed || GameController.Instance.player.inputHandler.playerActions.Start.WasPressed)
            {
                CloseShop();
            }
        }
    }

    public void OpenShop()
    {
        GameController.Instance.currentGameState = GameStateType.inMenu;
        GameController.Instance.player.states.canMove = false;
        GameController.Instance.player.states.canActions = false;
        // Blocks are refreshed first so that each TreeUpgrade's blocked flag, which
        // UpgradeBlockUI.UpdateUI recomputes, is current before the info panel reads it.
        // treeUpgradesUI must hold at least one block, or the index throws.
        UpdateUpgradesStates();
        SetCurrentUpgrade(treeUpgradesUI[0]);

        mainPanel.SetActive(true);
        isOpened = true;
    }

    public void CloseShop()
    {
        AudioManager.instance.Play("BoneButton");

        GameController.Instance.player.states.canMove = true;
        GameController.Instance.player.states.canActions = false;

        mainPanel.SetActive(false);
        infoPanel.gameObject.SetActive(false);
        UnselectUpgrades();

        isOpened = false;
        GameController.Instance.currentGameState = GameStateType.inGame;
    }

    public void UpdateUpgradesStates()
    {
        foreach (UpgradeBlockUI item in treeUpgradesUI)
        {
            item.UpdateUI();
        }
    }

    public List<UpgradeBlockUI> GetUpgradesByParent(string parentKey)
    {
        // Returns an empty list when no block names this parent key.
        return treeUpgradesUI.FindAll(item => item.parentUpgradeKey.Equals(parentKey));
    }

    public void SetCurrentUpgrade(UpgradeBlockUI upgradeBlock)
    {
        // Outside handhelds, confirming the block that is already selected alternates on buyReady:
        // when true it buys, and when false it only arms the block again and refreshes the panel.
        // BuySelectedUpgrade sets buyReady to false and then calls back here, so after each
        // purchase the block ends armed for the next confirm.
        if (SystemInfo.deviceType != DeviceType.Handheld && upgradeBlock == selectedUpgrade)
        {
            if (upgradeBlock.buyReady)
            {
                upgradeBlock.buyReady = false;
                BuySelectedUpgrade();
            }
            else
            {
                upgradeBlock.buyReady = true;
                infoPanel.SetCurrentUpgrade(upgradeBlock.GetUpgradeObj());
            }
        }
        else
        {
            AudioManager.instance.Play("TapUI");
            // Clears every block's highlight before highlighting this one, so at most one block
            // appears selected.
            UnselectUpgrades();

            infoPanel.gameObject.SetActive(true);
            infoPanel.SetCurrentUpgrade(upgradeBlock.GetUpgradeObj());
            upgradeBlock.SetSelected(true);
            selectedUpgrade = upgradeBlock;

            // Gives the block's button UI focus so that controller navigation continues from it.
            upgradeBlock.GetComponent<UnityEngine.UI.Button>().Select();
        }
    }

    private void UnselectUpgrades()
    {
        selectedUpgrade = null;

        foreach (UpgradeBlockUI item in treeUpgradesUI)
        {
            item.SetSelected(false);
        }
    }

    public void BuySelectedUpgrade()
    {
        if (selectedUpgrade == null)
            return;

        int upgradeCost = UpgradesManager.Instance.CalculateCostTreeUpgrade(selectedUpgrade.GetUpgradeObj());
        // Buys only when the panel shows the buy button and the total covers the cost. For
        // example, 120 eyecoins against a cost of 100 raises the level by one and leaves 20
        // eyecoins.
        if (infoPanel.CanBuy() && GameController.Instance.player.plCharacter.GetTotalEyecoins() >= upgradeCost)
        {
            selectedUpgrade.GetUpgradeObj().IncreaseLevel();
            GameController.Instance.player.plCharacter.AddEyecoins(-upgradeCost);
            GameController.Instance.player.plCharacter.ApplyUpgrades();
            SaveUpgrades();
            AudioManager.instance.Play("CoinsButton");
            GameController.Instance.player.states.canActions = GameController.Instance.player.states.canMove = false; //fix because weapon is equipped
        }
        else
        {
            AudioManager.instance.Play("WrongUI");
        }

        // Runs after both outcomes, so block overlays and the panel's price and buttons match the
        // new state.
        UpdateUpgradesStates();
        selectedUpgrade.buyReady = false;
        SetCurrentUpgrade(selectedUpgrade);
    }

    public void SaveUpgrades()
    {
        SaveData saveData = GameController.Instance.persistenceController.saveData;
        // The saved list is rebuilt from the blocks in treeUpgradesUI, and tree upgrades are
        // always stored with selected set to false.
        saveData.upgrades.Clear();

        foreach (UpgradeBlockUI item in treeUpgradesUI)
        {
            TreeUpgrade upgrade = item.GetUpgradeObj();
            saveData.upgrades.Add(new SavedUpgrade(upgrade.nameKey, upgrade.currentLevel, upgrade.blocked, false));
        }

        GameController.Instance.SaveData();
    }

    public void SnapTo(RectTransform target)
    {
        // Forcing a canvas update first makes the positions read below reflect the current layout.
        Canvas.ForceUpdateCanvases();
        Vector2 newPos = (Vector2)scrollRect.transform.InverseTransformPoint(contentPanel.position) - (Vector2)scrollRect.transform.InverseTransformPoint(target.position);

        // Only x is clamped, to the range -774 to 774; a computed x of 900, for example, becomes
        // 774, while y passes through unchanged.
        if (newPos.x > 774)
            newPos.x = 774;
        else if (newPos.x < -774)
            newPos.x = -774;

        // Killing any running move stops quick successive selections from fighting each other; the
        // content then slides to the new position over 0.25 seconds.
        contentPanel.DOKill();
        contentPanel.DOAnchorPos(newPos, 0.25f);
    }
}
