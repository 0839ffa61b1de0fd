/*
 * Serializable tile definition: the key the room text format uses, its type, sprite, allowed
 * layers and prefab.
 */
using System;
using UnityEngine;


[Serializable]
public class TileBase
{
    public Sprite tileImg;
    public string nameKey;
    public TileType type;
    public RoomLayerType[] layerType;
    public GameObject prefab;
}
