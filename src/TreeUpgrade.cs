/*
 * Serializable node of the upgrade tree. IncreaseLevel raises its level by one, up to maxLevel.
 * Its value and the cost of the next level both grow linearly with the current level.
 */
using UnityEngine;
using SmartLocalization;

[System.Serializable]
public class TreeUpgrade
{
    public string nameKey;
    public string descriptionKey;
    public TreeUpgradeType upgradeType;
    public int currentLevel;
    public int maxLevel;
    public bool blocked;
    public Sprite icon;

    [Header("Value and cost")]
    public int valuePerLevel;
    public int baseCost;
    public int costPerLevel;

    public string GetI18nName()
    {
        return LanguageManager.Instance.GetTextValue(nameKey);
    }

    public string GetI18nDescription()
    {
        return LanguageManager.Instance.GetTextValue(descriptionKey);
    }

    public int CalculateValue()
    {
        // For example, valuePerLevel 5 at level 3 gives 15, and level 0 gives 0.
        return valuePerLevel * currentLevel;
    }

    public int CalculateCost()
    {
        // For example, baseCost 100 and costPerLevel 50 at level 3 give 100 + 150 = 250.
        return baseCost + costPerLevel * currentLevel;
    }

    public void IncreaseLevel()
    {
        if (currentLevel < maxLevel)
        {
            currentLevel++;
        }
    }
}
