/*
 * Places a catalogue tile at a grid cell on one layer and writes it back as a "layer|x|y|key" line
 * for RoomData's text format.
 */
using System;
using UnityEngine;

public class TileData
{
    public int posX;
    public int posY;
    public TileBase myTile;
    public RoomLayerType layerType;

    public TileData(int _posX, int _posY, TileBase _myTile, RoomLayerType _layerType)
    {
        posX = _posX;
        posY = _posY;
        myTile = _myTile;
        layerType = _layerType;
    }

    public string GetRawString()
    {
        string lType = null;
        switch (layerType)
        {
            case RoomLayerType.Static:
                lType = "stc";
                break;
            case RoomLayerType.Wave:
                lType = "wav";
                break;
            case RoomLayerType.Reward:
                lType = "rwd";
                break;
            // Any other layer is written as static.
            default:
                lType = "stc";
                break;
        }

        return lType + "|" + posX + "|" + posY + "|" + myTile.nameKey + Environment.NewLine;
    }
}
