/// <summary>
/// Stats that pet upgrades can target, with None as the default value.
/// </summary>
public enum PetUpgradeType
{
    None,
    Health,
    Damage,
    AttackSpeed,
    Defense,
    Energy,
    SkillPower
}
