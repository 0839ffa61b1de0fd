/// <summary>
/// Three cost tiers, ordered low to high by underlying value.
/// </summary>
public enum CostType
{
    low,
    medium,
    high
}
