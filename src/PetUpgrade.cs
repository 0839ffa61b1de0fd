/*
 * Serializable pet upgrade record with price, level progress and selection flags; the localized
 * description has each "#" replaced by the bonus UpgradesManager computes for its upgrade type,
 * and IncreaseLevel stops at maxLevel.
 */
using UnityEngine;
using SmartLocalization;

[System.Serializable]
public class PetUpgrade
{
    public string nameKey;
    public string descriptionKey;
    public PetUpgradeType upgradeType;
    public int price;
    public int currentLevel;
    public int maxLevel;
    public bool blocked;
    public bool selected;
    public PetType type;
    public bool isPet;
    public Sprite icon;

    public string GetI18nName()
    {
        return LanguageManager.Instance.GetTextValue(nameKey);
    }

    public string GetI18nDescription()
    {
        return LanguageManager.Instance.GetTextValue(descriptionKey).Replace("#", UpgradesManager.Instance.CalculatePetBonus(upgradeType).ToString());
    }

    public void IncreaseLevel()
    {
        if (currentLevel < maxLevel)
        {
            currentLevel++;
        }
    }
}
