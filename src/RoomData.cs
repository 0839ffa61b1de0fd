/*
 * Holds one room's layout and placement: size, difficulty, three tile layers, door list and
 * neighbor links, plus a back-reference to its Room3D. It reads and writes a line-based text
 * format, picks free sides and door cells for connecting rooms, and tests rectangle overlap for
 * placement.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class RoomData
{
    public int roomNb;
    /// <summary>
    /// Grid origin; Room3D cells start one past it.
    /// </summary>
    public Vector2 position;
    public int width;
    public int height;
    public int hardLevel;
    public int depth;
    public List<TileData> staticTiles;
    public List<TileData> waveTiles;
    public List<TileData> rewardTiles;
    public Room3D room3D;
    /// <summary>
    /// Room-relative door cell for the entry trigger; null means no entry trigger is made.
    /// </summary>
    public Vector3? entryPosition;
    public RoomType roomType;
    /// <summary>
    /// One slot per side, indexed by the side's value minus one.
    /// </summary>
    public RoomData[] neighbors = new RoomData[4];
    /// <summary>
    /// Room-relative door cells, with the side's value stored in z.
    /// </summary>
    public List<Vector3> doorPositions = new List<Vector3>();
    public int availableDoors = 4;

    public RoomData()
    {
        width = height = 5;
        staticTiles = new List<TileData>();
        waveTiles = new List<TileData>();
        rewardTiles = new List<TileData>();
    }

    /// <summary>
    /// Parses lines such as "/str|w|h|hard" and "stc|x|y|key" (likewise wav and rwd), skipping #,
    /// blank and /end lines. Carriage returns are stripped so CRLF text parses. Keys are looked up
    /// in RoomDatabase.Instance, and an unknown key gives a null tile. A malformed number throws
    /// from int.Parse, and width and height stay 0 without a /str line.
    /// </summary>
    public RoomData(string roomRaw)
    {
        staticTiles = new List<TileData>();
        waveTiles = new List<TileData>();
        rewardTiles = new List<TileData>();

        string[] str = roomRaw.Replace("\r", string.Empty).Split('\n');
        foreach (string s in str)
        {
            if (s.StartsWith("#") || s.Trim().Length == 0
                || s.StartsWith("/end"))
                continue;

            if (s.StartsWith("/str|"))
            {
                string[] line = s.Split('|');
                width = int.Parse(line[1]);
                height = int.Parse(line[2]);
                hardLevel = int.Parse(line[3]);

            }

            if (s.StartsWith("stc|"))
            {
                string[] line = s.Split('|');
                TileBase tile = RoomDatabase.Instance.GetTileByKey(line[3]);
                TileData newTile = new TileData(int.Parse(line[1]), int.Parse(line[2]), tile, RoomLayerType.Static);
                staticTiles.Add(newTile);
            }
            if (s.StartsWith("wav|"))
            {
                string[] line = s.Split('|');
                TileBase tile = RoomDatabase.Instance.GetTileByKey(line[3]);
                TileData newTile = new TileData(int.Parse(line[1]), int.Parse(line[2]), tile, RoomLayerType.Wave);
                waveTiles.Add(newTile);
            }
            if (s.StartsWith("rwd|"))
            {
                string[] line = s.Split('|');
                TileBase tile = RoomDatabase.Instance.GetTileByKey(line[3]);
                TileData newTile = new TileData(int.Parse(line[1]), int.Parse(line[2]), tile, RoomLayerType.Reward);
                rewardTiles.Add(newTile);
            }
        }
    }

    public TileData GetStaticTile(int x, int y)
    {
        return staticTiles.Find(item => item.posX == x && item.posY == y);
    }

    public TileData GetRewardTile(int x, int y)
    {
        return rewardTiles.Find(item => item.posX == x && item.posY == y);
    }

    /// <summary>
    /// Writes the format the string constructor reads, so the output parses back; position, doors
    /// and neighbors are not included.
    /// </summary>
    public string GetRawString()
    {
        string raw = "/str|" + width + "|" + height + "|" + hardLevel + Environment.NewLine;

        foreach (TileData t in staticTiles)
        {
            raw += t.GetRawString();
        }

        foreach (TileData t in waveTiles)
        {
            raw += t.GetRawString();
        }

        foreach (TileData t in rewardTiles)
        {
            raw += t.GetRawString();
        }

        raw += "/end" + Environment.NewLine;

        return raw;
    }

    /// <summary>
    /// Returns None when no doors are left; otherwise it redraws a side from South to East until
    /// one with an empty neighbor slot comes up. availableDoors must stay in step with the filled
    /// slots, since the loop ends only on a free one.
    /// </summary>
    public CardinalType GetPossibleCardinal()
    {
        if (availableDoors == 0)
            return CardinalType.None;

        CardinalType r = (CardinalType)UnityEngine.Random.Range((int)CardinalType.South, (int)CardinalType.East + 1);
        while (IsTaken(r))
            r = (CardinalType)UnityEngine.Random.Range((int)CardinalType.South, (int)CardinalType.East + 1);

        return r;
    }

    /// <summary>
    /// Door cells keep two cells from each corner: the exclusive upper bound gives 2..width-3, so a
    /// width of 5 always yields 2. The side's value goes in z for CloseGaps.
    /// </summary>
    public Vector3 GetRandomPossibleDoorPosition(CardinalType cardinal)
    {
        Vector3 r;
        switch (cardinal)
        {
            case CardinalType.South:
                r = new Vector3(UnityEngine.Random.Range(2, width - 2), 0, (int)cardinal);
                break;
            case CardinalType.North:
                r = new Vector3(UnityEngine.Random.Range(2, width - 2), height, (int)cardinal);
                break;
            case CardinalType.West:
                r = new Vector3(0, UnityEngine.Random.Range(2, height - 2), (int)cardinal);
                break;
            case CardinalType.East:
                r = new Vector3(width, UnityEngine.Random.Range(2, height - 2), (int)cardinal);
                break;
            default:
                r = Vector3.zero;
                break;
        }

        return r;
    }

    public void Move(Vector2 to)
    {
        position += to;
    }

    /// <summary>
    /// Axis-aligned overlap test in which touching edges do not count: a room at x 0 with width 5
    /// and one at x 5 do not collide.
    /// </summary>
    public bool CollidesWith(RoomData room)
    {
        return !(room.position.x >= this.position.x + this.width
                 || room.position.y >= this.position.y + this.height
                 || room.position.x + room.width <= this.position.x
                 || room.position.y + room.height <= this.position.y);
    }

    //SUPPORT METHODS

    private bool IsTaken(CardinalType cardinal)
    {
        return (neighbors[(int)cardinal - 1] != null);
    }
}
