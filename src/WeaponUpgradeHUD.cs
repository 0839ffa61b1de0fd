/*
 * Weapon upgrade shop. Opening freezes the player, refreshes every WeaponBlockUI, focuses the
 * first block and plays a staggered punch on fxImages. selectedUpgrade tracks the current block,
 * which both buying and equipping act on. Buying raises the level when the player has enough
 * eyecoins, and equipping moves the selected flag to this upgrade within its type. Both paths
 * redraw all blocks, reselect the current one and save each block's level and flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using TMPro;

public class WeaponUpgradeHud : MonoBehaviour
{
    public GameObject mainPanel;
    public InfoWeaponUI infoPanel;
    public List<WeaponBlockUI> weaponUpgradesUI;
    public RectTransform[] fxImages;

    [HideInInspector] public bool isOpened;

    private WeaponBlockUI selectedUpgrade;

    void Start()
    {
        mainPanel.SetActive(false);
        infoPanel.gameObject.SetActive(false);
    }

    void Update()
    {
        if (isOpened)
        {
            // Any of the three inputs closes the shop.
            if (GameController.Instance.player.inputHandler.playerActions.Power.WasPressed ||
                GameController.Instance.player.inputHandler.playerActions.Escape.WasPressed ||
                GameController.Instance.player.inputHandler.playerActions.Start.WasPressed)
            {
                CloseShop();
            }
        }
    }

    public void OpenShop()
    {
		GameController.Instance.currentGameState = GameStateType.inMenu;

        GameController.Instance.player.states.canMove = GameController.Instance.player.states.canActions = false;

        UpdateUpgradesStates();

        // Needs at least one block; selecting it also shows the info panel and plays the tap
        // sound.
        SetCurrentUpgrade(weaponUpgradesUI[0]);

        mainPanel.SetActive(true);
        isOpened = true;

        float delay = 0;
        foreach (var img in fxImages)
        {
            // The delay grows by 0.05 s per image, so the first starts at 0.05 s and the fifth at
            // 0.25 s.
            delay += 0.05f;
            img.DOPunchScale(Vector3.one * 0.25f, 0.25f, 10, 1).SetDelay(delay).OnComplete(() =>
            {
                // Snaps the scale back to exactly one when each punch ends.
                img.DOScale(1, 0);
            });
        }
    }

    public void CloseShop()
    {
        // Movement is restored while actions stay disabled.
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
        foreach (var blockUI in weaponUpgradesUI)
        {
            blockUI.UpdateUI();
        }
    }

    public List<WeaponBlockUI> GetUpgradesByParent(string parentKey)
    {
        // Returns every block whose parentUpgradeKey equals parentKey, or an empty list when none
        // match.
        return weaponUpgradesUI.FindAll(delegate (WeaponBlockUI item) { return item.parentUpgradeKey.Equals(parentKey); });
    }

    public void SetCurrentUpgrade(WeaponBlockUI upgradeBlock)
    {
        AudioManager.instance.Play("TapUI");

        // Clears all highlights so only the new block ends up marked.
        UnselectUpgrades();

        infoPanel.gameObject.SetActive(true);
        infoPanel.SetCurrentUpgrade(upgradeBlock.GetUpgradeObj());
        upgradeBlock.SetSelected(true);
        selectedUpgrade = upgradeBlock;
        // Moving UI focus keeps controller navigation on the block being shown.
        selectedUpgrade.GetComponent<Button>().Select();
    }

    private void UnselectUpgrades()
    {
        selectedUpgrade = null;

        foreach (var blockUI in weaponUpgradesUI)
        {
            blockUI.SetSelected(false);
        }
    }

    public void BuySelectedUpgrade()
    {
        if (selectedUpgrade == null)
            return;

        int cost = UpgradesManager.Instance.CalculateCostWeaponUpgrade(selectedUpgrade.GetUpgradeObj());
        // Affordability is checked before spending. For example, with 120 coins and a cost of 100,
        // the level rises and 20 coins remain.
        if (GameController.Instance.player.plCharacter.GetTotalEyecoins() >= cost)
        {
            selectedUpgrade.GetUpgradeObj().IncreaseLevel();
            GameController.Instance.player.plCharacter.AddEyecoins(-cost);
            // Re-applies stats so the new level takes effect immediately.
            GameController.Instance.player.plCharacter.ApplyUpgrades();
            SaveUpgrades();
            AudioManager.instance.Play("CoinsButton");
            // Keeps both flags off because the shop is still open.
            GameController.Instance.player.states.canActions = GameController.Instance.player.states.canMove = false;
        }
        else
        {
            AudioManager.instance.Play("WrongUI");
        }

        // Runs after both outcomes, so the blocks and info panel show the new level or the
        // unchanged cost.
        UpdateUpgradesStates();
        SetCurrentUpgrade(selectedUpgrade);
    }

    public void SelectSelectedUpgrade()
    {
        if (selectedUpgrade == null)
            return;

        // Keeps one selected upgrade per type: every selectable upgrade of this type is cleared
        // before this one is set.
        List<WeaponUpgrade> childs = UpgradesManager.Instance.GetAllAvailableToSelectWeaponUpgradeByType(selectedUpgrade.GetUpgradeObj().type);

        foreach (var child in childs)
        {
            child.selected = false;
        }

        selectedUpgrade.GetUpgradeObj().selected = true;

        UpdateUpgradesStates();
        SetCurrentUpgrade(selectedUpgrade);

        SaveUpgrades();
    }

    public void SaveUpgrades()
    {
        SaveData sd = GameController.Instance.persistenceController.saveData;

        // The saved list is rebuilt from the blocks in weaponUpgradesUI, in their order.
        sd.weaponUpgrades.Clear();

        foreach (var item in weaponUpgradesUI)
        {
            var up = item.GetUpgradeObj();
            sd.weaponUpgrades.Add(new SavedUpgrade(up.nameKey, up.currentLevel, up.blocked, up.selected));
        }

        GameController.Instance.SaveData();
    }
}
