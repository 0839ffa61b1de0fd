/*
 * Serializable armor upgrade record holding its type, price and icon; name and description are
 * looked up from their keys through the SmartLocalization LanguageManager on each call.
 */
using UnityEngine;
using SmartLocalization;

[System.Serializable]
public class ArmorUpgrade
{
    public string nameKey;
    public string descriptionKey;
    public ArmorUpgradeType upgradeType;
    public int price;
    public Sprite icon;

    public string GetI18nName()
    {
        return LanguageManager.Instance.GetTextValue(nameKey);
    }

    public string GetI18nDescription()
    {
        return LanguageManager.Instance.GetTextValue(descriptionKey);
    }
}
