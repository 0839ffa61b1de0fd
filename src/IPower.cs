/*
 * Base for every power: energy cost, cooldown timing, a ready flag and an abstract Power method.
 */
using UnityEngine;

public abstract class IPower : IItem
{
    [Header("Power Data"), Space]
    public float cost;
    public float cooldown;

    [HideInInspector]
    public float currTime = 0;

    [HideInInspector]
    public bool canPower = true;
    public Vector3 offset;

    public abstract void Power();
}
