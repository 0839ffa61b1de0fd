/// <summary>
/// Stats that weapon upgrades can target, with None as the default value.
/// </summary>
public enum WeaponUpgradeType
{
    None,
    Damage,
    MovementSpeed,
    AttackSpeed,
    Defense,
    SkillPower,
    AttackRange,
    ImpactRadius,
    CritChance,
    CritDamage,
    Knockback
}
