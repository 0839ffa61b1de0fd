using UnityEngine;

public enum CardinalType
{
    None,
    South,
    North,
    West,
    East
}
