/*
 * Scene singleton holding the tile catalogue and finding tiles by type or key; a second instance
 * destroys its own GameObject in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class RoomDatabase : MonoBehaviour
{
    public List<TileBase> tiles;

    private static RoomDatabase instance = null;
    public static RoomDatabase Instance { get { return instance; } }

    private void Awake()
    {
        //check for instance
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
    }

    public TileBase GetTileByType(TileType tileType)
    {
        // Returns the first match, or null when none exists.
        return tiles.Find(item => item.type == tileType);
    }

    public TileBase GetTileByKey(string key)
    {
        return tiles.Find(item => item.nameKey.Equals(key));
    }
}
