/// <summary>
/// Rarity tiers from Normal to Legendary, plus None and Pack entries.
/// </summary>
public enum RarityType
{
    None,
    Normal,
    Epic,
    Legendary,
    Pack
}
