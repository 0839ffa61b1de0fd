/*
 * Available pet kinds, with Cherry as the default value.
 */
using UnityEngine;

public enum PetType
{
    Cherry,
    Blueberry,
    Banana,
    Apple
}
