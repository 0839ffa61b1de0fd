/*
 * Room roles such as Initial, Final, Shop and Treasure, with None as the default.
 */
using UnityEngine;

public enum RoomType
{
    None,
    Initial,
    Final,
    Shop,
    Treasure,
    Event
}
