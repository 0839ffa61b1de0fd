/*
 * Runs the pet shop. Opening it stops the player from moving and acting and enters inMenu; closing
 * it restores inGame and clears the highlight. SetCurrentUpgrade always selects the given
 * PetBlockUI and shows it in InfoPetUI. BuySelectedUpgrade and SelectSelectedUpgrade then act on
 * that remembered block, change its PetUpgrade, redraw every block and the panel, and save. Unlike
 * the tree shop, confirming a block twice never buys.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;

public class PetUpgradeHud : MonoBehaviour
{
    public GameObject mainPanel;
    public InfoPetUI infoPanel;
    public List<PetBlockUI> petUpgradesUI;

    [HideInInspector]
    public bool isOpened;

    private PetBlockUI selectedUpgrade;

    void Start()
    {
        mainPanel.SetActive(false);
        infoPanel.gameObject.SetActive(false);
    }

    void Update()
    {
        if (isOpened)
        {
            // Any of Power, Escape or Start closes the shop; this is checked once per frame and
            // only while the shop is open.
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
        // Blocks are refreshed before the first block is shown. petUpgradesUI must not be empty,
        // or the index throws.
        UpdateUpgradesStates();
        SetCurrentUpgrade(petUpgradesUI[0]);

        mainPanel.SetActive(true);
        isOpened = true;
    }

    public void CloseShop()
    {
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
        foreach (PetBlockUI item in petUpgradesUI)
        {
            item.UpdateUI();
        }
    }

    public List<PetBlockUI> GetUpgradesByParent(string parentKey)
    {
        // Returns an empty list when no block has this parent key.
        return petUpgradesUI.FindAll(item => item.parentUpgradeKey.Equals(parentKey));
    }

    public void SetCurrentUpgrade(PetBlockUI upgradeBlock)
    {
        AudioManager.instance.Play("TapUI");
        // Clears the highlight on every block before highlighting this one, so at most one block
        // shows as focused.
        UnselectUpgrades();

        infoPanel.gameObject.SetActive(true);
        infoPanel.SetCurrentUpgrade(upgradeBlock.GetUpgradeObj());
        upgradeBlock.SetSelected(true);
        selectedUpgrade = upgradeBlock;
        upgradeBlock.GetComponent<UnityEngine.UI.Button>().Select();
    }

    private void UnselectUpgrades()
    {
        selectedUpgrade = null;

        foreach (PetBlockUI item in petUpgradesUI)
        {
            item.SetSelected(false);
        }
    }

    public void BuySelectedUpgrade()
    {
        if (selectedUpgrade == null)
            return;

        int upgradeCost = UpgradesManager.Instance.CalculateCostPetUpgrade(selectedUpgrade.GetUpgradeObj());
        // The purchase depends only on the eyecoin total against the computed cost. For example,
        // 50 eyecoins against a cost of 80 plays the WrongUI sound and changes nothing.
        if (GameController.Instance.player.plCharacter.GetTotalEyecoins() >= upgradeCost)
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

        UpdateUpgradesStates();
        // Refreshes the blocks and shows the same block again, so the panel displays the new
        // level, price and buttons after either outcome.
        SetCurrentUpgrade(selectedUpgrade);
    }

    public void SelectSelectedUpgrade()
    {
        if (selectedUpgrade == null)
            return;

        // Selection is exclusive within a group: for a pet, the flag is cleared on every pet the
        // manager lists as available to select; for any other upgrade, it is cleared only on
        // upgrades of its own type.
        if (selectedUpgrade.GetUpgradeObj().isPet)
        {
            List<PetUpgrade> allAvailableUpgradesPet = UpgradesManager.Instance.GetAllAvailableToSelectPet();

            foreach (PetUpgrade item in allAvailableUpgradesPet)
            {
                item.selected = false;
            }
        }
        else
        {
            List<PetUpgrade> allAvailableUpgradesPetType = UpgradesManager.Instance.GetAllAvailableToSelectPetUpgradeByType(selectedUpgrade.GetUpgradeObj().type);

            foreach (PetUpgrade item in allAvailableUpgradesPetType)
            {
                item.selected = false;
            }
        }

        // Set after the clearing loop, so the chosen upgrade ends selected even if it was in the
        // cleared list. Saving comes last so the stored flags match.
        selectedUpgrade.GetUpgradeObj().selected = true;
        UpdateUpgradesStates();
        SetCurrentUpgrade(selectedUpgrade);
        SaveUpgrades();
    }

    public void SaveUpgrades()
    {
        SaveData saveData = GameController.Instance.persistenceController.saveData;
        // Rebuilt from petUpgradesUI, keeping each upgrade's selected flag, which the tree shop's
        // save always stores as false.
        saveData.petUpgrades.Clear();

        foreach (PetBlockUI item in petUpgradesUI)
        {
            PetUpgrade upgrade = item.GetUpgradeObj();
            saveData.petUpgrades.Add(new SavedUpgrade(upgrade.nameKey, upgrade.currentLevel, upgrade.blocked, upgrade.selected));
        }

        GameController.Instance.SaveData();
    }
}
