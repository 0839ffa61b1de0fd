/*
 * Holds the tree, weapon, pet and skin upgrade definitions as one scene-wide instance and syncs
 * their mutable state with the persistence controller. LoadUpgrades, run from Start, resets each
 * entry to defaults and overlays saved levels, blocked and selected flags matched by nameKey;
 * SaveCurrUpgrades writes weapon, pet and skin state back. Between the two, the lookup and
 * random-pick methods filter on the blocked, selected and currentLevel fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradesManager : MonoBehaviour
{
    public List<TreeUpgrade> treeUpgrades;
    public List<WeaponUpgrade> weaponUpgrades;
    public List<ArmorUpgrade> armorUpgrades;
    public List<PetUpgrade> petUpgrades;
    public List<SkinData> skins;

    static UpgradesManager instance = null;
    public static UpgradesManager Instance { get { return instance; } }

    /// <summary>
    /// A later copy destroys its GameObject, so Instance keeps referring to the first manager
    /// awakened.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Needs GameController.Instance and its loaded save data to exist when Start runs.
        LoadUpgrades();
    }

    /// <summary>
    /// Resets all in-memory state before applying saves, so entries absent from the save end at
    /// level 0, blocked and unselected; saved ids that match no definition are skipped.
    /// </summary>
    public void LoadUpgrades()
    {
        // Main
        foreach (TreeUpgrade upgrade in treeUpgrades)
        {
            upgrade.currentLevel = 0;
        }

        // Tree upgrades restore only their level; they keep no blocked or selected flags.
        foreach (SavedUpgrade savedUpgrade in GameController.Instance.persistenceController.saveData.upgrades)
        {
            TreeUpgrade thisUpgrade = GetTreeUpgradeByKey(savedUpgrade.id);

            if (thisUpgrade != null)
            {
                thisUpgrade.currentLevel = savedUpgrade.lvl;
            }
        }

        // Weapons
        foreach (WeaponUpgrade upgrade in weaponUpgrades)
        {
            // Weapon and pet upgrades start locked, unselected and at level 0 unless the save says
            // otherwise.
            upgrade.currentLevel = 0;
            upgrade.blocked = true;
            upgrade.selected = false;
        }

        foreach (SavedUpgrade savedUpgrade in GameController.Instance.persistenceController.saveData.weaponUpgrades)
        {
            WeaponUpgrade thisUpgrade = GetWeaponUpgradeByKey(savedUpgrade.id);

            if (thisUpgrade != null)
            {
                thisUpgrade.currentLevel = savedUpgrade.lvl;
                thisUpgrade.blocked = savedUpgrade.blocked;
                thisUpgrade.selected = savedUpgrade.selected;
            }
        }

        foreach (PetUpgrade upgrade in petUpgrades)
        {
            upgrade.currentLevel = 0;
            upgrade.blocked = true;
            upgrade.selected = false;
        }

        foreach (SavedUpgrade savedUpgrade in GameController.Instance.persistenceController.saveData.petUpgrades)
        {
            PetUpgrade thisUpgrade = GetPetUpgradeByKey(savedUpgrade.id);

            if (thisUpgrade != null)
            {
                thisUpgrade.currentLevel = savedUpgrade.lvl;
                thisUpgrade.blocked = savedUpgrade.blocked;
                thisUpgrade.selected = savedUpgrade.selected;
            }
        }

        // Skins
        foreach (SkinData skinData in skins)
        {
            skinData.blocked = true;
            skinData.selected = false;
        }

        // Defaults are unlocked and selected before the saved data is applied, so the paid-skins
        // pass below can still set a default's blocked flag from the save.
        SetDefaultSkinState();

        foreach (SavedUpgrade savedUpgrade in GameController.Instance.persistenceController.saveSkinsData.paidSkins)
        {
            SkinData data = GetSkinByKey(savedUpgrade.id);

            if (data != null)
            {
                data.blocked = savedUpgrade.blocked;
            }
        }

        // Selections apply only to skins unlocked by now; the default stays selected, so one type
        // can end with two selected skins, and lookups using Find return whichever comes first in
        // the list.
        foreach (SavedUpgrade savedUpgrade in GameController.Instance.persistenceController.saveData.skins)
        {
            SkinData data = GetSkinByKey(savedUpgrade.id);

            if (data != null && !data.blocked)
            {
                data.selected = savedUpgrade.selected;
            }
        }
    }

    /// <summary>
    /// Sum of currentLevel over all tree upgrades, e.g. levels 2, 0 and 3 give 5; it drives the
    /// weapon and pet costs.
    /// </summary>
    public int GetPlayerLevel()
    {
        int lvl = 0;

        for (int i = 0; i < treeUpgrades.Count; i++)
        {
            lvl += treeUpgrades[i].currentLevel;
        }

        return lvl;
    }

    public int CalculateTreeValue(TreeUpgrade treeUpgrade)
    {
        return treeUpgrade.CalculateValue();
    }

    public int CalculateCostTreeUpgrade(TreeUpgrade treeUpgrade)
    {
        return treeUpgrade.CalculateCost();
    }

    public int CalculateCostWeaponUpgrade(WeaponUpgrade weaponUpgrade)
    {
        // The cost depends only on player level, not on the upgrade passed: level 5 costs 5*12+80
        // = 140.
        int lvl = GetPlayerLevel();

        int value = lvl * 12 + 80;

        return value;
    }

    public int CalculateCostPetUpgrade(PetUpgrade petUpgrade)
    {
        // Same shape with other constants: level 5 costs 5*10+110 = 160, and level 0 costs 110.
        int lvl = GetPlayerLevel();

        int value = lvl * 10 + 110;

        return value;
    }

    public int CalculateWeaponBonus(WeaponUpgradeType weaponUpgrade)
    {
        // Every weapon upgrade type gets 20.
        int bonus = 20;

        return bonus;
    }

    public int CalculatePetBonus(PetUpgradeType petUpgrade)
    {
        int bonus = 20;
        // Defense gets 1 while every other pet type gets 20.
        if(petUpgrade == PetUpgradeType.Defense)
        {
            bonus = 1;
        }
        return bonus;
    }

    /// <summary>
    /// Matches by exact nameKey and returns the first hit or null.
    /// </summary>
    public TreeUpgrade GetTreeUpgradeByKey(string key)
    {
        TreeUpgrade result = treeUpgrades.Find(delegate (TreeUpgrade item)
        {
            return item.nameKey.Equals(key);
        });

        return result;
    }

    public TreeUpgrade GetTreeUpgradeByType(TreeUpgradeType type)
    {
        TreeUpgrade result = treeUpgrades.Find(delegate (TreeUpgrade item)
        {
            return item.upgradeType == type;
        });

        return result;
    }

    public WeaponUpgrade GetWeaponUpgradeByKey(string key)
    {
        WeaponUpgrade result = weaponUpgrades.Find(delegate (WeaponUpgrade item)
        {
            return item.nameKey.Equals(key);
        });

        return result;
    }

    public PetUpgrade GetPetUpgradeByKey(string key)
    {
        PetUpgrade result = petUpgrades.Find(delegate (PetUpgrade item)
        {
            return item.nameKey.Equals(key);
        });

        return result;
    }

    public WeaponUpgrade GetRandomAvailableWeaponUpgrade()
    {
        // Candidates are upgrades still blocked; returns null when none remain, otherwise a
        // uniform random pick, as the int Random.Range excludes its upper bound.
        List<WeaponUpgrade> availableItems = weaponUpgrades.FindAll(delegate (WeaponUpgrade item)
        {
            return item.blocked;
        });

        WeaponUpgrade result = null;

        if (availableItems.Count > 0)
        {
            result = availableItems[Random.Range(0, availableItems.Count)];
        }

        return result;
    }

    public PetUpgrade GetRandomAvailablePetUpgrade()
    {
        List<PetUpgrade> availableItems = petUpgrades.FindAll(delegate (PetUpgrade item)
        {
            // A blocked pet can always be offered, but a blocked skill only once an unblocked pet
            // of its type exists.
            return item.blocked && (item.isPet || PetUnblocked(item.type));
        });

        PetUpgrade result = null;

        if (availableItems.Count > 0)
        {
            result = availableItems[Random.Range(0, availableItems.Count)];
        }

        return result;
    }

    /// <summary>
    /// True when some entry of this type is both a pet and not blocked.
    /// </summary>
    private bool PetUnblocked(PetType type)
    {
        PetUpgrade result = petUpgrades.Find(delegate (PetUpgrade item)
        {
            return !item.blocked && item.isPet && item.type == type;
        });
        return result != null;
    }

    public PetUpgrade GetSelectedPet()
    {
        PetUpgrade result = petUpgrades.Find(delegate (PetUpgrade item)
        {
            return !item.blocked && item.isPet && item.selected;
        });

        return result;
    }

    public PetUpgrade GetSelectedPetSkillByPet(PetType petType)
    {
        PetUpgrade result = petUpgrades.Find(delegate (PetUpgrade item)
        {
            return !item.blocked && !item.isPet && item.selected && item.type == petType;
        });

        return result;
    }

    /// <summary>
    /// Excludes skills sharing avoid's nameKey; avoid must be non-null whenever any unblocked skill
    /// exists, since its nameKey is read for each such candidate.
    /// </summary>
    public PetUpgrade GetRandomUnblockedPetSkills(PetUpgrade avoid)
    {
        List<PetUpgrade> availableItems = petUpgrades.FindAll(delegate (PetUpgrade item)
        {
            return !item.blocked && !item.isPet && !item.nameKey.Equals(avoid.nameKey) ;
        });

        PetUpgrade result = null;

        if (availableItems.Count > 0)
        {
            result = availableItems[Random.Range(0, availableItems.Count)];
        }

        return result;
    }

    /// <summary>
    /// Picks another unlocked pet whose type differs from avoid, or null when there is none.
    /// </summary>
    public PetUpgrade GetRandomUnblockedPet(PetType avoid)
    {
        List<PetUpgrade> availableItems = petUpgrades.FindAll(delegate (PetUpgrade item)
        {
            return !item.blocked && item.isPet && item.type != avoid;
        });

        PetUpgrade result = null;

        if (availableItems.Count > 0)
        {
            result = availableItems[Random.Range(0, availableItems.Count)];
        }

        return result;
    }

    public List<WeaponUpgrade> GetAllAvailableToSelectWeaponUpgradeByType(WeaponType searchType)
    {
        List<WeaponUpgrade> availableItems = weaponUpgrades.FindAll(delegate (WeaponUpgrade item)
        {
            // Selectable means unlocked and at or above maxLevel; lower levels are filtered out.
            return !item.blocked && item.currentLevel >= item.maxLevel && item.type == searchType;
        });

        return availableItems;
    }

    public WeaponUpgrade GetSelectedWeaponUpgradeByType(WeaponType searchType)
    {
        // Returns the first unlocked, selected upgrade of this weapon type, or null.
        WeaponUpgrade result = weaponUpgrades.Find(delegate (WeaponUpgrade item)
        {
            return !item.blocked && item.selected && item.type == searchType;
        });

        return result;
    }

    public List<PetUpgrade> GetAllAvailableToSelectPetUpgradeByType(PetType searchType)
    {
        List<PetUpgrade> availableItems = petUpgrades.FindAll(delegate (PetUpgrade item)
        {
            return !item.blocked && item.currentLevel >= item.maxLevel && !item.isPet && item.type == searchType;
        });

        return availableItems;
    }

    public List<PetUpgrade> GetAllAvailableToSelectPet()
    {
        List<PetUpgrade> availableItems = petUpgrades.FindAll(delegate (PetUpgrade item)
        {
            return !item.blocked && item.currentLevel >= item.maxLevel && item.isPet;
        });

        return availableItems;
    }

    // Atualiza estado dos default skins
    private void SetDefaultSkinState()
    {
        // Walks every SkinType value; types without a default mapping or whose default key is
        // missing from skins are skipped.
        SkinType[] types = (SkinType[])System.Enum.GetValues(typeof(SkinType));

        foreach (SkinType skinType in types)
        {
            SkinData skinData = GetDefaultByType(skinType);

            if (skinData != null)
            {
                skinData.blocked = false;
                skinData.selected = true;
            }
        }
    }

    /// <summary>
    /// Exact nameKey match; the default skins are looked up here by their fixed keys.
    /// </summary>
    public SkinData GetSkinByKey(string key)
    {
        SkinData result = skins.Find(delegate (SkinData item)
        {
            return item.nameKey.Equals(key);
        });

        return result;
    }

    // Retorna skin default dependendo do tipo
    public SkinData GetDefaultByType(SkinType type)
    {
        SkinData item = null;

        // Each handled type maps to one fixed key; any other SkinType returns null.
        if (type == SkinType.Head)
        {
            item = GetSkinByKey("Basic Head");
        }
        else if (type == SkinType.Body)
        {
            item = GetSkinByKey("Basic Body");
        }
        else if (type == SkinType.Pet)
        {
            item = GetSkinByKey("petNormal");
        }
        else if (type == SkinType.Revolver)
        {
            item = GetSkinByKey("revolverNormal");
        }
        else if (type == SkinType.Shotgun)
        {
            item = GetSkinByKey("shotgunNormal");
        }
        else if (type == SkinType.Bazooka)
        {
            item = GetSkinByKey("bazookaNormal");
        }
        else if (type == SkinType.Flamethrower)
        {
            item = GetSkinByKey("flamethrowerNormal");
        }
        else if (type == SkinType.Uzi)
        {
            item = GetSkinByKey("uziNormal");
        }

        return item;
    }

    public SkinData GetSelectedSkinByType(SkinType type)
    {
        SkinData result = skins.Find(delegate (SkinData item)
        {
            return !item.blocked && item.skinType == type && item.selected;
        });

        // Falls back to the type's default even if that default is blocked; the result can still
        // be null for an unmapped type.
        if (result == null)
        {
            result = GetDefaultByType(type);
        }

        return result;
    }

    public List<SkinData> GetSkinsByType(SkinType searchType)
    {
        List<SkinData> availableItems = skins.FindAll(delegate (SkinData item)
        {
            return item.skinType == searchType;
        });

        return availableItems;
    }

    public List<SkinData> GetSkinsForShop()
    {
        List<SkinData> availableItems = skins.FindAll(delegate (SkinData item)
        {
            // Skins with rarity None stay out of the shop.
            return item.skinRarity != RarityType.None;
        });

        return availableItems;
    }

    public SkinData GetRandomAvailableSkin()
    {
        List<SkinData> availableItems = skins.FindAll(delegate (SkinData item)
        {
            // Only blocked skins of Normal rarity qualify; returns null when none are left.
            return item.blocked && item.skinRarity == RarityType.Normal;
        });

        SkinData result = null;

        if (availableItems.Count > 0)
        {
            result = availableItems[Random.Range(0, availableItems.Count)];
        }

        return result;
    }

    public void SetSkin(SkinData newSkin)
    {
        // Blocked skins cannot be selected; the call returns with nothing changed.
        if (newSkin.blocked)
        {
            return;
        }

        // This local list holds only skins of the new skin's type, so selections of other types
        // are untouched; matching is by nameKey.
        List<SkinData> skins = GetSkinsByType(newSkin.skinType);

        foreach (SkinData skin in skins)
        {
            if (skin.nameKey.Equals(newSkin.nameKey))
            {
                skin.selected = true;
            }
            else
            {
                skin.selected = false;
            }
        }
    }

    /// <summary>
    /// Each list is cleared and refilled so it mirrors current in-memory state, then both saves are
    /// written through GameController and the persistence controller.
    /// </summary>
    public void SaveCurrUpgrades()
    {
        SaveData saveData = GameController.Instance.persistenceController.saveData;
        SaveSkinsData saveSkinsData = GameController.Instance.persistenceController.saveSkinsData;

        saveData.weaponUpgrades.Clear();
        foreach (WeaponUpgrade weaponUpgrade in weaponUpgrades)
        {
            saveData.weaponUpgrades.Add(new SavedUpgrade(weaponUpgrade.nameKey, weaponUpgrade.currentLevel, weaponUpgrade.blocked, weaponUpgrade.selected));
        }

        saveData.petUpgrades.Clear();
        foreach (PetUpgrade petUpgrade in petUpgrades)
        {
            saveData.petUpgrades.Add(new SavedUpgrade(petUpgrade.nameKey, petUpgrade.currentLevel, petUpgrade.blocked, petUpgrade.selected));
        }

        saveSkinsData.paidSkins.Clear();
        foreach (SkinData skinData in skins)
        {
            // Paid skins keep only their blocked flag; level is stored as 0 and selected as false.
            saveSkinsData.paidSkins.Add(new SavedUpgrade(skinData.nameKey, 0, skinData.blocked, false));
        }

        GameController.Instance.persistenceController.saveData = saveData;
        GameController.Instance.persistenceController.saveSkinsData = saveSkinsData;

        GameController.Instance.SaveData();
        GameController.Instance.persistenceController.SaveSkinsData();
    }
}
