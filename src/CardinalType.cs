/*
 * Lists the four compass directions plus None. Opposite maps each direction to its reverse and
 * returns None for None or any other value.
 */
using UnityEngine;

public enum CardinalType
{
    None,
    South,
    North,
    West,
    East
}

public static class CardinalTypeExtensions
{
    public static CardinalType Opposite(this CardinalType cardinal)
    {
        switch (cardinal)
        {
            case CardinalType.South: return CardinalType.North;
            case CardinalType.North: return CardinalType.South;
            case CardinalType.West: return CardinalType.East;
            case CardinalType.East: return CardinalType.West;
            default: return CardinalType.None;
        }
    }
}
