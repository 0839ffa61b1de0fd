/*
 * Layer kinds for rooms: Static, Wave and Reward, with Static as the default.
 */
using UnityEngine;

public enum RoomLayerType
{
    Static,
    Wave,
    Reward
}
