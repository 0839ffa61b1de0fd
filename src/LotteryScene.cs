/*
 * Runs the loadout lottery scene. On start it freezes the player, picks a random weapon and power
 * from those unlocked by upgrade levels, equips them, and shows only the matching display pickups.
 * The screen fades in from white. At 5 s it fades back to white over 1 s, and at 6 s it saves and
 * loads the next map. If the ChosenDestiny upgrade has any level, a reroll canvas is shown.
 * OnReroll draws again once and hides the canvas, and the new draw may repeat the old one.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class LotteryScene : MonoBehaviour
{
    public List<PickupItem> weapons;
    public List<PickupItem> powers;

    public GameObject rerollCanvas;

    private void Start()
    {
        // The reroll canvas is shown when ChosenDestiny has any level above zero, and hidden
        // otherwise.
        if(UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.ChosenDestiny).currentLevel > 0)
        {
            rerollCanvas.SetActive(true);
        }
        else
        {
            rerollCanvas.SetActive(false);
        }
        
        GameController.Instance.player.states.canActions = false;
        GameController.Instance.player.states.canMove = false;
        GameController.Instance.player.canControl = false;
        

        EnableSelectedWeapon(GetRandomWeaponFromUpdates());
        EnableSelectedPower(GetRandomPowerFromUpdates());

        ScreenFx.Instance.FadeOut(1f, Color.white);

        // The fade ignores time scale because of the true argument, but Invoke below uses scaled
        // time. At a time scale other than 1 the fade and the scene load drift apart.
        DOVirtual.DelayedCall(5f, delegate { ScreenFx.Instance.FadeIn(1f, Color.white);  }, true);
        Invoke("StartGame", 6f);
    }

    public void OnReroll()
    {
        EnableSelectedWeapon(GetRandomWeaponFromUpdates());
        EnableSelectedPower(GetRandomPowerFromUpdates());

        rerollCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// Get random weapon from all unlocked updates
    /// </summary>
    IWeapon GetRandomWeaponFromUpdates()
    {
        List<IWeapon> availableWeapons = new List<IWeapon>();
        // first weapon is always available
        IWeapon randomWeapon = ItemDatabaseController.Instance.GetWeaponFromId(1);
        // Weapon id 1 is the fallback, so this method never returns an empty pick as long as the
        // database resolves id 1.
        availableWeapons.Add(randomWeapon);

        if(UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Shotgun).currentLevel > 0)
        {
            // Ids 2 to 5 are added in a fixed order, each gated by its own tree upgrade having a
            // level above zero.
            availableWeapons.Add(ItemDatabaseController.Instance.GetWeaponFromId(2));
        }
        if (UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Bazooka).currentLevel > 0)
        {
            availableWeapons.Add(ItemDatabaseController.Instance.GetWeaponFromId(3));
        }
        if (UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Uzi).currentLevel > 0)
        {
            availableWeapons.Add(ItemDatabaseController.Instance.GetWeaponFromId(4));
        }
        if (UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Flamethrower).currentLevel > 0)
        {
            availableWeapons.Add(ItemDatabaseController.Instance.GetWeaponFromId(5));
        }

        // if more than one, choose random
        if(availableWeapons.Count > 1)
        {
            // Unity's integer Random.Range excludes its upper bound. With 3 weapons available it
            // returns 0, 1 or 2, so each has an equal chance.
            randomWeapon = availableWeapons[Random.Range(0, availableWeapons.Count)];
        }

        return randomWeapon;
    }

    /// <summary>
    /// Get random power from all unlocked updates
    /// </summary>
    IPower GetRandomPowerFromUpdates()
    {
        List<IPower> availablePowers = new List<IPower>();
        // Unlike weapons, powers have no default, so this stays null when no power upgrade is
        // unlocked.
        IPower randomPower = null;

        if (UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Healer).currentLevel > 0)
        {
            availablePowers.Add(ItemDatabaseController.Instance.GetPowerFromId(1));
        }
        if (UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Bats).currentLevel > 0)
        {
            availablePowers.Add(ItemDatabaseController.Instance.GetPowerFromId(2));
        }
        if (UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.AcidRain).currentLevel > 0)
        {
            availablePowers.Add(ItemDatabaseController.Instance.GetPowerFromId(3));
        }
        if (UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.BlackFire).currentLevel > 0)
        {
            availablePowers.Add(ItemDatabaseController.Instance.GetPowerFromId(4));
        }
        if (UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Dash).currentLevel > 0)
        {
            availablePowers.Add(ItemDatabaseController.Instance.GetPowerFromId(5));
        }

        if (availablePowers.Count > 0)
        {
            randomPower = availablePowers[Random.Range(0, availablePowers.Count)];
        }

        return randomPower;
    }

    void EnableSelectedWeapon(IWeapon myWeapon)
    {
        // The current weapon is cleared before SetWeapon assigns the newly picked one.
        GameController.Instance.player.plCharacter.currWeapon = null;
        GameController.Instance.player.plCharacter.SetWeapon(myWeapon);

        // Exactly the pickups matching both type and the picked id are shown, and every other one
        // is hidden. If none match, all weapon displays end up hidden.
        foreach (PickupItem pickup in weapons)
        {
            if(pickup.type == ItemType.weapon && pickup.id == myWeapon.id)
            {
                pickup.gameObject.SetActive(true);
            }
            else
            {
                pickup.gameObject.SetActive(false);
            }
        }
    }

    void EnableSelectedPower(IPower myPower)
    {
        // With no power, the player's power is unset and the power displays are left as they were,
        // neither shown nor hidden here.
        if(myPower == null)
        {
            GameController.Instance.player.plCharacter.UnsetPower();
            return;
        }

        GameController.Instance.player.plCharacter.currPower = null;
        GameController.Instance.player.plCharacter.SetPower(myPower);

        foreach (PickupItem pickup in powers)
        {
            if(pickup.type == ItemType.power && pickup.id == myPower.id)
            {
                pickup.gameObject.SetActive(true);
            }
            else
            {
                pickup.gameObject.SetActive(false);
            }
        }
    }
    
    private void StartGame()
    {
        GameController.Instance.SaveData();
        SceneManager.LoadScene("WoodMap");
    }
}
