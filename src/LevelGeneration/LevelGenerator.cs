/*
 * Builds a level of linked rooms from a seeded random generator and turns it into scene objects.
 * Start loads predefined room layouts from a text resource, seeds the generator, builds a chance
 * table by player level and calls GenerateMap. GenerateMap grows a tree of SchematicRoom objects
 * from an initial room by attaching new rooms through CreateRoom. It then attaches a final room
 * deep in the tree and regenerates everything if that fails. Only a successful layout becomes Room
 * components, after which the player is placed in the first room and the map UI is initialised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;

namespace LevelGeneration
{	
    public class LevelGenerator : MonoBehaviour
    {
        [Tooltip("Make this map random or not")]
        public bool random;

        /// <summary>
        /// This value is kept only when debugEnabled is on; otherwise Start replaces it with a
        /// random value.
        /// </summary>
        [Tooltip("The seed to make the level generation deterministic")]
        public int seed = 1;

        [Tooltip("Number of tries to generate this map. DO NOT MODIFY(zero value)")]
        public int tries = 0;

        [Header("Room properties")]
        public int minWidth;
        public int maxWidth;
        public int minHeight;
        public int maxHeight;

        [Header("Options")]
        public bool debugEnabled;
      
        [Header("Rooms")]
        public List<GameObject> roomList;
        public List<SchematicRoom> schematicRooms;
        public SchematicRoom firstRoom;
        public SchematicRoom lastRoom;        
        /// <summary>
        /// Holds Room components in creation order. After GenerateMap the last entry is the final
        /// room, whose map icon is set there.
        /// </summary>
        public List<Room> rooms; // Creation of map purpose
        public Room current;
        public Room next;

        [Header("Enemies")]
        public List<GameObject> enemies;
        public GameObject boss;

        [Header("Predefined rooms")]
        public string file;
        private List<PredefinedRoom> predefinedRooms;

        // props
        public SymbolsController symbolsController;

        // min number of rooms to create
        public const int MIN_ROOMS = 20;
        // max number of rooms to create
        public const int MAX_ROOMS = 30;        
        public const int MIN_DISTANCE_TO_FINAL = 8;
        
        public double roomRenderDistance = 30;
        public float maxPlayerDistance = 15;

        // Show room on map delay time
        private const float DELAY_SHOW_TIME = 0.5f;
        // Show room on map time
        private const float MIN_SHOW_TIME = 0.5f;

        // chances
        private float[][] perChart;

        /// <summary>
        /// GenerateMap reads predefinedRooms and perChart in non-random mode, so both are filled
        /// first. The generator is seeded before any room is drawn, so a given seed reproduces the
        /// same map.
        /// </summary>
        void Start()
        {
            GameController.Instance.levelGenerator = this;

            symbolsController = GetComponent<SymbolsController>();

            LoadPredefinedRooms();

            if (!debugEnabled)
            {
                // Range with integer bounds excludes the upper bound, so the seed falls in 1 to
                // 999.
                seed = UnityEngine.Random.Range(1, 1000);
            }

            UnityEngine.Random.InitState(seed);

            tries = 0;

            CreatePercChart();

            GenerateMap();
        }

        // Generate room and its map
        private void GenerateMap()
        {            
            schematicRooms = new List<SchematicRoom>();
            lastRoom = null;

            firstRoom = new SchematicRoom();

            firstRoom.Generate(maxWidth, maxWidth, maxHeight, maxHeight);            
            firstRoom.environmentType = EnvironmentType.Forest;
            firstRoom.roomType = RoomType.Initial;            
                                    
            schematicRooms.Add(firstRoom);

            // The upper bound is exclusive, so the loop stops at 20 to 29 rooms before the final
            // room is added.
            int roomCount = UnityEngine.Random.Range(MIN_ROOMS, MAX_ROOMS);
            int width;
            int height;

            PredefinedRoom pdr = null;
            
            while (schematicRooms.Count < roomCount)
            {
                // A random existing room is picked as the parent. When CreateRoom fails, the loop
                // simply draws another parent.
                SchematicRoom baseRoom = schematicRooms[UnityEngine.Random.Range(0, schematicRooms.Count)];

                if (random)
                {
                    // In random mode pdr stays null and the room is 10 by 15 or 15 by 10.
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        height = 15;
                        width = 10;
                    }
                    else
                    {
                        height = 10;
                        width = 15;
                    }
                }
                else
                {
                    pdr = GetPredefinedRoom();

                    // Size comes from the layout grid: a layout of 3 rows of 4 characters gives
                    // height 3 × blockSize and width 4 × blockSize.
                    height = pdr.lines.Length * SchematicRoom.blockSize;
                    width = pdr.lines[0].Length * SchematicRoom.blockSize;
                }

                CreateRoom(baseRoom, width, width, height, height, pdr);
            }

            // Work your way from highest to low from the entry room looking for a place to put the final room
            List<SchematicRoom> orderedList = schematicRooms.OrderByDescending(x => x.depth).ToList();

            // Rooms are tried deepest first. The search stops at the first room that accepts a
            // child, or at the first room shallower than the minimum. The final room's depth is
            // therefore at least MIN_DISTANCE_TO_FINAL + 1.
            if (orderedList[0].depth >= MIN_DISTANCE_TO_FINAL)
            {
                bool finalCreated = false;
                int i = 0;

                while (!finalCreated && i < orderedList.Count && orderedList[i].depth >= MIN_DISTANCE_TO_FINAL)
                {
                    SchematicRoom baseRoom = orderedList[i];
                    if (CreateRoom(baseRoom, maxWidth, maxWidth, maxHeight, maxHeight))
                    {
                        lastRoom = schematicRooms.Last();
                        lastRoom.roomType = RoomType.Final;
                        finalCreated = true;
                    }
                    else
                    {
                        i++;
                    }
                }
            }

            // Without a final room the whole map is regenerated recursively. The first five
            // retries continue from the current generator state, and each later one reseeds with
            // the next seed value.
            if (lastRoom == null)
            {
                tries++;

                if (tries > 5)
                {
                    seed = seed + 1;
                    UnityEngine.Random.InitState(seed);
                }

                GenerateMap();
            }
            else
            {
                roomList = new List<GameObject>();
                
                Generate3DRoom(firstRoom, 0);

                Room firstRoom3d = roomList[0].GetComponent<Room>();
                
                if (firstRoom3d != null)
                {
                    GameController.Instance.player.transform.position = new Vector3(firstRoom3d.centroid.x, firstRoom3d.centroid.y + 1, firstRoom3d.centroid.z);
                }

                for (int i = 1; i < schematicRooms.Count; i++)
                {                    
                    Generate3DRoom(schematicRooms[i], i);
                }

                GameController.Instance.hudManager.uiMap.Init();

                if(null != firstRoom3d)
                {
                    firstRoom3d.cleared = true;

                    firstRoom3d.ShowRoom(MIN_SHOW_TIME, DELAY_SHOW_TIME);

                    firstRoom3d.uiImage.sprite = GameController.Instance.hudManager.uiMap.currentSprite;

                    current = firstRoom3d;
                }

                // The final room was appended last to schematicRooms and is built last, so it is
                // the last entry of rooms.
                rooms[rooms.Count - 1].uiImage.sprite = GameController.Instance.hudManager.uiMap.finalSprite;
            }            
        }
   
        /// <summary>
        /// Creates one child object per schematic room. The schematic position's x and y map onto
        /// world x and z, at the generator's own height. The Room component is initialised from the
        /// schematic before it builds its geometry.
        /// </summary>
        private void Generate3DRoom(SchematicRoom schematicRoom, int index)
        {
            GameObject roomObject = new GameObject();
            roomObject.transform.SetParent(transform);
            roomObject.transform.position = new Vector3(schematicRoom.position.x, transform.position.y, schematicRoom.position.y);
            roomObject.name = "Room " + index;

            Room roomScript = roomObject.AddComponent<Room>();
            roomScript.Init(schematicRoom);      
            roomScript.GenerateRoom();
            
            roomList.Add(roomObject);
            rooms.Add(roomScript);
        }

        // This method will translate positions of a given point inside a room in case that door
        // position is wrong
        private Vector2 GetGapPosition(Vector3 doorSpot, CardinalType location)
        {
            // Only west and east links shift, by one unit along y; any other side returns the
            // point unchanged. For example, (4, 7) on the east side becomes (4, 8).
            float y = doorSpot.y;

            switch (location)
            {
                case CardinalType.West:
                case CardinalType.East:
                    y += 1;
                    break;
            }

            return new Vector2(doorSpot.x, y);
        }

        // This method will try to create a room given a base room in order to construct the entire map by leveraging
        // linking rooms
        private bool CreateRoom(SchematicRoom baseRoom, int minWidth, int maxWidth, int minHeight, int maxHeight, PredefinedRoom pdr = null)
        {
            // The initial room takes at most one door, so once it has one it can no longer be a
            // parent.
            if (baseRoom.roomType == RoomType.Initial && baseRoom.doorPositions.Count != 0)
            {
                return false;
            }

            CardinalType location = baseRoom.GetPossibleCardinal();

            // This room has no room for another room
            if (location == CardinalType.None)
            {
                return false;
            }

            // New schematic room            
            SchematicRoom newRoom = new SchematicRoom();            
            
            // Generate position, width and height randomly
            newRoom.Generate(minWidth, maxWidth, minHeight, maxHeight);
            
            // Get a random door position (next room link position) in the base room            
            Vector3 thisRoomNextRoomLink = baseRoom.GetRandomPossibleDoorPosition(location);
                        
            // Get a random door position in the new room. In the first instance, this is the opposite side of the parent room
            Vector3 thisRoomParentLink = newRoom.GetRandomPossibleDoorPosition(location.Opposite());

            // Translate the new room by the distance between both points
            newRoom.Move((Vector2)(thisRoomNextRoomLink + (Vector3)baseRoom.position));
            // Together the two moves place the new room so that its own link point lands on the
            // base room's link point in map coordinates.
            newRoom.Move((Vector2)(-thisRoomParentLink));

            // Check if there is a collision with another room
            if (!schematicRooms.Exists(room => room.CollidesWith(newRoom)))
            {
                newRoom.pdr = pdr;
                newRoom.entryPosition = thisRoomParentLink;                                                            
                newRoom.doorPositions.Add(thisRoomParentLink);
                newRoom.root = baseRoom;
                // Neighbour slots are indexed by the cardinal value minus one. Each side records
                // the other: the base room sits on the new room's opposite side, and the new room
                // sits on the base room's chosen side.
                newRoom.neighbors[(int)location.Opposite() - 1] = baseRoom;
                newRoom.availableDoors--;
                newRoom.environmentType = EnvironmentType.Forest;
                newRoom.roomType = RoomType.None;
                // Depth grows by one per link from the parent, and the final room search ranks
                // rooms by it.
                newRoom.depth = 1 + baseRoom.depth;

                baseRoom.doorPositions.Add(thisRoomNextRoomLink);
                baseRoom.neighbors[(int)location - 1] = newRoom;
                baseRoom.availableDoors--;

                schematicRooms.Add(newRoom);
                
                // The gap is stored in map coordinates: the link offset plus the base room's
                // position.
                baseRoom.gaps.Add(GetGapPosition(thisRoomNextRoomLink + (Vector3)baseRoom.position, location));

                return true;
            }

            return false;
        }

        // Load predefined rooms from file
        private void LoadPredefinedRooms()
        {
            // Reads a text resource under Rooms/. Lines starting with # and blank lines are
            // skipped, and a / line opens a new room numbered by what follows it. A + line sets
            // the hard level, and any other line becomes a row of the open room, so rows before
            // the first / are dropped. If the resource is missing, predefinedRooms stays null.
            TextAsset textAsset = Resources.Load("Rooms/" + file) as TextAsset;

            if (null != textAsset)
            {
                // Carriage returns are removed so that files with CRLF line endings split into
                // clean rows.
                string[] lines = textAsset.text.Replace("\r", string.Empty).Split('\n');                

                predefinedRooms = new List<PredefinedRoom>();

                List<string> currentRoom = null;
                
                int predefinedRoomNumber = -1;
                int hardLevel = 0;
                
                foreach (string line in lines)
                {
                    // If the first char is a # then we are on a comment line
                    if (line.StartsWith("#") || line.Trim().Length == 0)
                    {
                        continue;
                    }
                    
                    // Room number
                    if (line.StartsWith("/"))
                    {
                        if (null != currentRoom)
                        {
                            PredefinedRoom pdr = new PredefinedRoom(predefinedRoomNumber, currentRoom.ToArray());

                            // The stored hard level is one less than the number written: +3
                            // becomes 2, while +1, +0, no + line or a failed parse give 0.
                            if (hardLevel > 0)
                            {
                                hardLevel--;
                            }

                            pdr.hardLevel = hardLevel;

                            predefinedRooms.Add(pdr);

                            // This reset stops a room without a + line from inheriting the
                            // previous room's level.
                            hardLevel = 0;
                        }

                        currentRoom = new List<string>();
                        int.TryParse(line.Substring(1), out predefinedRoomNumber);
                    }
                    // Hard level
                    else if (line.StartsWith("+"))
                    {
                        int.TryParse(line.Substring(1), out hardLevel);
                    }
                    // Room data
                    else if (null != currentRoom)
                    {
                        currentRoom.Add(line);
                    }                    
                }

                // Load last room
                if (null != currentRoom)
                {
                    // The last room has no following / line to trigger its storage, so it is added
                    // here.
                    PredefinedRoom pdr = new PredefinedRoom(predefinedRoomNumber, currentRoom.ToArray());

                    if (hardLevel > 0)
                    {
                        hardLevel--;
                    }

                    pdr.hardLevel = hardLevel;

                    predefinedRooms.Add(pdr);
                }
            }
        }

        private PredefinedRoom GetPredefinedRoom()
        {
            PredefinedRoom predefinedRoom = null;

            int level = GameController.Instance.player.plCharacter.level;

            // Picks a hard level by walking the player's row of perChart as cumulative
            // percentages. With row 0 and a roll of 60, the running sum passes 50 and then reaches
            // 75, so hard level 1 is chosen.
            float per = UnityEngine.Random.value * 100;
            float tempPer = 0;

            for (int i = 0; i < perChart[level].Length; i++)
            {
                tempPer = tempPer + perChart[level][i];

                if (per < tempPer)
                {
                    predefinedRoom = GetPredefinedRoomByHardLevel(i);

                    break;
                }                
            }
            
            // Falls back to any layout at random in two cases: the chosen hard level has no rooms,
            // or the roll never falls below the running sum, as with a roll of exactly 100.
            if (null == predefinedRoom)
            {
                predefinedRoom = predefinedRooms[UnityEngine.Random.Range(0, predefinedRooms.Count)];
            }

            return predefinedRoom;
        }

        private PredefinedRoom GetPredefinedRoomByHardLevel(int hardLevel)
        {
            PredefinedRoom predefinedRoom = null;

            // Hard levels match the chart's column indexes 0 to 9; null is returned when no layout
            // matches.
            List<PredefinedRoom> predefinedRoomsFiltered = predefinedRooms.FindAll(x => x.hardLevel == hardLevel);

            if (predefinedRoomsFiltered.Count > 0)
            {
                predefinedRoom = predefinedRoomsFiltered[UnityEngine.Random.Range(0, predefinedRoomsFiltered.Count)];
            }

            return predefinedRoom;
        }

        // Based on the player level, create a room that fits its level
        private void CreatePercChart()
        {
            // Builds perChart with one row per level, from 0 up to the player's level, which is
            // raised to at least 1. Each row holds percentage chances for hard levels 0 to 9.
            int level = GameController.Instance.player.plCharacter.level;

            if (level <= 0)
            {
                level = 1;
            }

            float diff = 200;
            float[] perDiff = { 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 };

            perChart = new float[level + 1][];
                        
            perChart[0] = new float[] { 50, 25, 12.5f, 6.3f, 3.2f, 1.6f, 0.8f, 0.4f, 0.2f, 0 };

            for (int i = 1; i <= level; i++)
            {
                perChart[i] = new float[perChart[i - 1].Length];

                for(int j = 0; j < perChart[i - 1].Length; j++)
                {
                    // Each column moves toward 10 by its row 0 gap divided by 200 per level, so
                    // column 0 goes 50, 49.8, 49.6 and column 9 goes 0, 0.05, 0.1. Row 0 and
                    // perDiff both sum to 100, so every row keeps a total of about 100.
                    float hlDiff = perChart[0][j] - perDiff[j];
                    
                    perChart[i][j] = perChart[i - 1][j] - (hlDiff / diff);
                }
            }
        }
    }

    /// <summary>
    /// Holds a layout read from the rooms file: its number, its text rows, and the hard level after
    /// the one-step reduction made on load. ToString prints the number followed by each row.
    /// </summary>
    public class PredefinedRoom
    {
        public String[] lines;
        public int number;
        public int hardLevel;

        public PredefinedRoom(int number, String[] lines)
        {
            this.number = number;
            this.lines = lines;
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("Number: " + number);

            foreach(string line in lines)
            {
                stringBuilder.AppendLine(line);
            }

            return stringBuilder.ToString();
        }
    }
}
