/*
 * Weapon data shared by the guns. Subclasses implement Fire and use currTime and canFire, hidden
 * from the inspector, as their cooldown state.
 */
using UnityEngine;

public abstract class IWeapon : IItem
{
    [Header("Weapon Data")]
    [Space]
    public WeaponType weaponType;
    public float damage;
    public float rate;
    public float speed;
    public string bulletTagName;
    public Vector2 offset;

    public Transform bulletPoint;

    [HideInInspector]
    public float currTime = 0f;
    [HideInInspector]
    public bool canFire = true;

    public abstract void Fire();
}
