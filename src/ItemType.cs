/// <summary>
/// Item categories: weapons and powers.
/// </summary>
public enum ItemType
{
    weapon,
    power
}
