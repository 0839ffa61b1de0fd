/*
 * Skin slots; the guns' UpdateSkin maps the five weapon entries from WeaponType.
 */
using UnityEngine;

public enum SkinType
{
    None,
    Head,
    Body,
    Revolver,
    Shotgun,
    Bazooka,
    Flamethrower,
    Uzi,
    Pet
}
