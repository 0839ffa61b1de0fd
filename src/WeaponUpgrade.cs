/*
 * Serializable weapon upgrade with a level capped at maxLevel and localized texts. The description
 * replaces every # in the localized text with the bonus that UpgradesManager computes for this
 * upgrade type.
 */
using UnityEngine;
using SmartLocalization;

[System.Serializable]
public class WeaponUpgrade
{
    public string nameKey;
    public string descriptionKey;
    public WeaponUpgradeType upgradeType;
    public int currentLevel;
    public int maxLevel;
    public bool blocked;
    public bool selected;
    public WeaponType type;

    public string GetI18nName()
    {
        return LanguageManager.Instance.GetTextValue(nameKey);
    }

    public string GetI18nDescription()
    {
        return LanguageManager.Instance.GetTextValue(descriptionKey).Replace("#", UpgradesManager.Instance.CalculateWeaponBonus(upgradeType).ToString());
    }

    public void IncreaseLevel()
    {
        if (currentLevel < maxLevel)
        {
            currentLevel++;
        }
    }
}
