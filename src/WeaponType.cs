/// <summary>
/// Weapon kinds, each mapped to the same-named SkinType by the guns' UpdateSkin.
/// </summary>
public enum WeaponType
{
    Revolver,
    Shotgun,
    Bazooka,
    Flamethrower,
    Uzi
}
