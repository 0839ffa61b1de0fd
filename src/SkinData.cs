/*
 * Serializable description of one skin: its shop data, its state flags and its localization keys.
 * Each GetI18n method looks up a text through LanguageManager. Type and rarity use their enum
 * member names as keys, so renaming a member changes the key that is looked up.
 */
using UnityEngine;
using SmartLocalization;

[System.Serializable]
public class SkinData
{
    public string nameKey;
    public string descriptionKey;
    public SkinType skinType;
    public RarityType skinRarity;
    [Tooltip("Store product id, empty when not sold for money")]
    public string storeId;
    public float price;
    public bool isOffer;
    public Sprite icon;
    public GameObject prefab;
    public bool blocked;
    public bool selected;

    public string GetI18nName()
    {
        return LanguageManager.Instance.GetTextValue(nameKey);
    }

    public string GetI18nDescription()
    {
        return LanguageManager.Instance.GetTextValue(descriptionKey);
    }

    public string GetI18nType()
    {
        return LanguageManager.Instance.GetTextValue(skinType.ToString());
    }

    public string GetI18nRarity()
    {
        return LanguageManager.Instance.GetTextValue(skinRarity.ToString());
    }
}
