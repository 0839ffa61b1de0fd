/*
 * Runs a debug cheat panel that pauses time and lets buttons switch god mode, add eyecoins, and
 * set the player's power, weapon, weapon skills, pet and pet skills. In play or pause, holding Z
 * and X and pressing C opens or closes it. Each setter writes to the player character or to
 * upgrade objects from UpgradesManager, then calls the matching Update...State method. That method
 * reads back the live state: it resets the group's buttons to white, greys the chosen one, shows
 * that item's skill pane and turns selected upgrades green. OpenCheats refreshes every group
 * before showing, so changes made elsewhere appear on reopening.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheatsController : MonoBehaviour
{
    /// <summary>
    /// Root of the panel; its active flag is the open/closed state that Update toggles.
    /// </summary>
    public GameObject content;

    [HeaderAttribute("God Mode")]
    public Button godModeOn;
    public Button godModeOff;

    [HeaderAttribute("Powers")]
    public Button powerHealth;
    public Button powerBat;
    public Button powerAcidRain;
    public Button powerBlackFire;
    public Button powerDash;

    [HeaderAttribute("Weapons")]
    public Button revolver;
    public Button shotgun;
    public Button bazooka;
    public Button uzi;
    public Button flamethromer;

    [Space]
    public GameObject paneSkillRevolver;
    public GameObject paneSkillShotgun;
    public GameObject paneSkillBazooka;
    public GameObject paneSkillUzi;
    public GameObject paneSkillFlamethrower;

    [Space]
    public List<Button> weaponSkills;

    [HeaderAttribute("Pets")]
    public Button redPetBtn;
    public Button bluePetBtn;
    public Button yellowPetBtn;
    public Button greenPetBtn;

    [Space]
    public GameObject paneSkillRed;
    public GameObject paneSkillBlue;
    public GameObject paneSkillYellow;
    public GameObject paneSkillGreen;

    [Space]
    public List<Button> petSkills;

    /// <summary>
    /// White marks an item not chosen and mid grey marks the chosen one; selected upgrades are
    /// tinted green instead.
    /// </summary>
    Color unselectedColor = Color.white;
    Color selectedColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    // Start is called before the first frame update
    void Start()
    {
        // Registers with the HUD manager and starts hidden, so the first key combo opens the
        // panel.
        GameController.Instance.hudManager.cheatsController = this;
        content.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Z and X use GetKey but C uses GetKeyDown, so holding all three toggles the panel once
        // rather than every frame.
        if(Input.GetKey(KeyCode.Z) && Input.GetKey(KeyCode.X) && Input.GetKeyDown(KeyCode.C))
        {
            // The combo is ignored in any other state, such as dialogue or menus.
            if(GameController.Instance.currentGameState == GameStateType.inGame || GameController.Instance.currentGameState == GameStateType.inPause)
            {
                if (content.activeSelf)
                {
                    CloseCheats();
                }
                else
                {
                    OpenCheats();
                }
            }
        }
    }

    public void OpenCheats()
    {
        // Outside debug builds the panel never opens, though the public setters still act if
        // something calls them.
        if (Debug.isDebugBuild)
        {
            // Freezes gameplay, and refreshes every group before activating so the panel appears
            // already showing current values.
            Time.timeScale = 0f;
            UpdateGodModeStates();
            UpdatePowersState();
            UpdateWeaponsState();
            UpdatePetState();
            content.SetActive(true);
        }
    }

    public void CloseCheats()
    {
        // Time resumes only from the inGame state; closing while paused leaves timeScale at 0.
        if (GameController.Instance.currentGameState == GameStateType.inGame)
        {
            Time.timeScale = 1f;
        }
        content.SetActive(false);
    }

    public void SetGodModeOn()
    {
        GameController.Instance.player.plCharacter.godmode = true;
        UpdateGodModeStates();
    }

    public void SetGodModeOff()
    {
        GameController.Instance.player.plCharacter.godmode = false;
        UpdateGodModeStates();
    }


    void UpdateGodModeStates()
    {
        // Both are reset before one is greyed, so exactly one god mode button looks chosen.
        ChangeBtnColor(godModeOn, unselectedColor);
        ChangeBtnColor(godModeOff, unselectedColor);

        if (GameController.Instance.player.plCharacter.godmode)
        {
            ChangeBtnColor(godModeOn, selectedColor);
        }
        else
        {
            ChangeBtnColor(godModeOff, selectedColor);
        }
    }


    /// <summary>
    /// Passes qty to the character as is; no check is made here.
    /// </summary>
    public void AddEyecoins(int qty)
    {
        GameController.Instance.player.plCharacter.AddEyecoins(qty);
    }

    public void SetPower(int newPowerId)
    {
        // Looks up the power by id in the item database and equips it; ids 1 to 5 match the
        // buttons in UpdatePowersState.
        GameController.Instance.player.plCharacter.SetPower(ItemDatabaseController.Instance.GetPowerFromId(newPowerId));

        UpdatePowersState();
    }

    void UpdatePowersState()
    {
        ChangeBtnColor(powerAcidRain, unselectedColor);
        ChangeBtnColor(powerBat, unselectedColor);
        ChangeBtnColor(powerBlackFire, unselectedColor);
        ChangeBtnColor(powerDash, unselectedColor);
        ChangeBtnColor(powerHealth, unselectedColor);

        // With no power, or an id outside 1 to 5, all five buttons stay white.
        if (GameController.Instance.player.plCharacter.currPower != null)
        {
            // For example, currPower.id 3 greys powerAcidRain only.
            switch (GameController.Instance.player.plCharacter.currPower.id)
            {
                case 1:
                    ChangeBtnColor(powerHealth, selectedColor);
                    break;
                case 2:
                    ChangeBtnColor(powerBat, selectedColor);
                    break;
                case 3:
                    ChangeBtnColor(powerAcidRain, selectedColor);
                    break;
                case 4:
                    ChangeBtnColor(powerBlackFire, selectedColor);
                    break;
                case 5:
                    ChangeBtnColor(powerDash, selectedColor);
                    break;
                default:
                    break;
            }
        }
    }

    public void SetWeapon(int newWeaponId)
    {
        // Same flow as SetPower: looks up the weapon by id, equips it, then refreshes buttons and
        // panes.
        GameController.Instance.player.plCharacter.SetWeapon(ItemDatabaseController.Instance.GetWeaponFromId(newWeaponId));

        UpdateWeaponsState();
    }

    public void SetWeaponSkill(string newWeaponSkill)
    {
        // Unlocks the upgrade at its max level, then clears selected on every selectable upgrade
        // of the same type, so it becomes the only selected one of that type; other types keep
        // theirs. The key must resolve, since the result is used at once.
        WeaponUpgrade myUpgrade = UpgradesManager.Instance.GetWeaponUpgradeByKey(newWeaponSkill);
        myUpgrade.blocked = false;
        myUpgrade.currentLevel = myUpgrade.maxLevel;
        List<WeaponUpgrade> mySubList = UpgradesManager.Instance.GetAllAvailableToSelectWeaponUpgradeByType(myUpgrade.type);
        foreach (WeaponUpgrade myUp in mySubList)
        {
            myUp.selected = false;
        }
        // Set after the loop, because the upgrade may be in that list and would otherwise be
        // cleared again.
        myUpgrade.selected = true;

        UpdateWeaponsState();
    }

    void UpdateWeaponsState()
    {
        ChangeBtnColor(revolver, unselectedColor);
        ChangeBtnColor(shotgun, unselectedColor);
        ChangeBtnColor(bazooka, unselectedColor);
        ChangeBtnColor(uzi, unselectedColor);
        ChangeBtnColor(flamethromer, unselectedColor);

        // All panes are hidden first so that at most one is visible afterwards.
        paneSkillRevolver.SetActive(false);
        paneSkillShotgun.SetActive(false);
        paneSkillBazooka.SetActive(false);
        paneSkillUzi.SetActive(false);
        paneSkillFlamethrower.SetActive(false);

        if (GameController.Instance.player.plCharacter.currWeapon != null)
        {
            switch (GameController.Instance.player.plCharacter.currWeapon.id)
            {
                // For example, currWeapon.id 2 greys the shotgun button and shows its skill pane;
                // other ids leave all panes hidden.
                case 1:
                    ChangeBtnColor(revolver, selectedColor);
                    paneSkillRevolver.SetActive(true);
                    break;
                case 2:
                    ChangeBtnColor(shotgun, selectedColor);
                    paneSkillShotgun.SetActive(true);
                    break;
                case 3:
                    ChangeBtnColor(bazooka, selectedColor);
                    paneSkillBazooka.SetActive(true);
                    break;
                case 4:
                    ChangeBtnColor(uzi, selectedColor);
                    paneSkillUzi.SetActive(true);
                    break;
                case 5:
                    ChangeBtnColor(flamethromer, selectedColor);
                    paneSkillFlamethrower.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        // Skill buttons are reset before the green pass, which scans every weapon upgrade, not
        // only those of the equipped weapon.
        foreach (Button myBtn in weaponSkills)
        {
            ChangeBtnColor(myBtn, unselectedColor);
        }

        foreach (WeaponUpgrade myUpgrade in UpgradesManager.Instance.weaponUpgrades)
        {
            if (myUpgrade.selected)
            {
                // A selected upgrade whose nameKey matches no button is skipped.
                Button selectedButton = weaponSkills.Find(item => item.gameObject.name.Equals(myUpgrade.nameKey));
                if(selectedButton!=null)
                {
                    ChangeBtnColor(selectedButton, Color.green);
                }
            }
        }
    }

    public void SetPet(string newPetId)
    {
        // Like SetWeaponSkill, except that it clears selected on every selectable pet regardless
        // of type, then hands the upgrade to the character.
        PetUpgrade myUpgrade = UpgradesManager.Instance.GetPetUpgradeByKey(newPetId);
        myUpgrade.blocked = false;
        myUpgrade.currentLevel = myUpgrade.maxLevel;

        List<PetUpgrade> mySubList = UpgradesManager.Instance.GetAllAvailableToSelectPet();
        foreach (PetUpgrade myUp in mySubList)
        {
            myUp.selected = false;
        }
        myUpgrade.selected = true;

        // Called once the selected flags are settled; UpdatePetState then reads the pet from the
        // character's pet AI.
        GameController.Instance.player.plCharacter.SetPet(myUpgrade);

        UpdatePetState();
    }

    public void SetPetSkill(string newPetSkill)
    {
        // Same unlock and per-type selection as SetWeaponSkill, for pet upgrades; only the upgrade
        // flags change and the character isn't called.
        PetUpgrade myUpgrade = UpgradesManager.Instance.GetPetUpgradeByKey(newPetSkill);
        myUpgrade.blocked = false;
        myUpgrade.currentLevel = myUpgrade.maxLevel;
        
        List<PetUpgrade> mySubList = UpgradesManager.Instance.GetAllAvailableToSelectPetUpgradeByType(myUpgrade.type);
        foreach (PetUpgrade myUp in mySubList)
        {
            myUp.selected = false;
        }
        myUpgrade.selected = true;

        UpdatePetState();
    }

    void UpdatePetState()
    {
        ChangeBtnColor(redPetBtn, unselectedColor);
        ChangeBtnColor(bluePetBtn, unselectedColor);
        ChangeBtnColor(yellowPetBtn, unselectedColor);
        ChangeBtnColor(greenPetBtn, unselectedColor);

        paneSkillRed.SetActive(false);
        paneSkillBlue.SetActive(false);
        paneSkillYellow.SetActive(false);
        paneSkillGreen.SetActive(false);

        // Driven by the pet AI's selectedPet rather than the upgrade flags: Cherry is red,
        // Blueberry blue, Banana yellow and Apple green, and any other value shows no pane.
        switch (GameController.Instance.player.plCharacter.myPetIA.selectedPet)
        {
            case PetType.Cherry:
                ChangeBtnColor(redPetBtn, selectedColor);
                paneSkillRed.SetActive(true);
                break;
            case PetType.Blueberry:
                ChangeBtnColor(bluePetBtn, selectedColor);
                paneSkillBlue.SetActive(true);
                break;
            case PetType.Banana:
                ChangeBtnColor(yellowPetBtn, selectedColor);
                paneSkillYellow.SetActive(true);
                break;
            case PetType.Apple:
                ChangeBtnColor(greenPetBtn, selectedColor);
                paneSkillGreen.SetActive(true);
                break;
            default:
                break;
        }

        foreach (Button myBtn in petSkills)
        {
            ChangeBtnColor(myBtn, unselectedColor);
        }

        // Same green pass as for weapons: each selected pet upgrade tints the skill button whose
        // name equals its nameKey.
        foreach (PetUpgrade myUpgrade in UpgradesManager.Instance.petUpgrades)
        {
            if (myUpgrade.selected)
            {
                Button selectedButton = petSkills.Find(item => item.gameObject.name.Equals(myUpgrade.nameKey));
                if (selectedButton != null)
                {
                    ChangeBtnColor(selectedButton, Color.green);
                }
            }
        }
    }

    void ChangeBtnColor(Button myButton, Color newColor)
    {
        // ColorBlock is a struct, so it is copied, edited and assigned back, or the change would
        // not reach the button. Normal and highlighted both take the tint so hovering doesn't hide
        // it.
        ColorBlock myColor = myButton.colors;
        myColor.normalColor = myColor.highlightedColor = newColor;
        myButton.colors = myColor;
    }
}
