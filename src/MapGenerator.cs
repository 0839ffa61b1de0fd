/*
 * Builds a dungeon layout from text-defined room templates, then spawns the 3D rooms. Start seeds
 * Unity's Random, parses the template asset, and builds a difficulty-weight chart from the
 * player's level. GenerateRooms then attaches templates to random existing rooms until a target
 * count is reached. It places a final room far enough from the start, or reruns itself. When
 * placement succeeds, every RoomData becomes a Room3D, the player is put in the entry room, and
 * the map UI, fade and title follow on timers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class MapGenerator : MonoBehaviour {
	[Tooltip("The seed to make the level generation deterministic")]
	public int seed = 1;
    public Vector2Int roomsPerMap;
	public int minFinalDistance = 8;

	[HideInInspector]
	public List<Room3D> rooms3D = new List<Room3D>();
	public Room3D current;

	private List<RoomData> mapRooms = new List<RoomData>();
    private List<GameObject> roomList = new List<GameObject>();
    private List<RoomData> availableRooms = new List<RoomData>();
    private RoomData firstRoom;
    private RoomData lastRoom;
	private float[][] perChart;
	public int tries = 0;

	void Start() {
		ScreenFx.Instance.FadeTo(0, Color.white, 0, 1);
		GameController.Instance.mapGenerator = this;

		// A seed of zero or below is swapped for a random one from 1 to 999.
		if (seed <= 0)
			seed = Random.Range(1, 1000);

		Random.InitState(seed);
		LoadRooms();
        CreatePercChart();
        GenerateRooms();
    }

    private void LoadRooms() {
        TextAsset asset = Resources.Load("Rooms/RoomsV2") as TextAsset;

        if (asset != null) {

            string line = null;
            availableRooms.Clear();
     
		    // Carriage returns are stripped first, so Windows line endings don't leave a trailing
		    // '\r' on each line.
		    string[] data = asset.text.Replace("\r", string.Empty).Split('\n');

		    foreach (string element in data) {
		    	if (element.StartsWith("#") || element.Trim().Length == 0)
		    		continue;
   
			    // Concatenating to a null string in C# yields the element alone, so the first line
			    // of each block needs no special case.
			    line += element + System.Environment.NewLine;
                
                if (element.StartsWith("/end")) {
                    RoomData roomData = new RoomData(line);
                    availableRooms.Add(roomData);
                    // roomNb is set after Add, so template numbers start at 1 and follow file
                    // order.
                    roomData.roomNb = availableRooms.Count;
                    line = null;
                }
			}
        } else {
            Debug.LogError("No rooms found !!!");
        }
        
    }

    private void GenerateRooms() {
        mapRooms.Clear();
        lastRoom = null;

        //Generate entry room (always the same room)
        firstRoom = new RoomData();
        firstRoom.width = firstRoom.height = 15;
        firstRoom.roomType = RoomType.Initial;
        mapRooms.Add(firstRoom);

        // The upper bound is exclusive, so roomsPerMap.y itself is never chosen as the room count.
        int roomMax = Random.Range(roomsPerMap.x, roomsPerMap.y);
        while (mapRooms.Count < roomMax) {
            // A failed CreateRoom adds nothing and the loop just draws another base room and
            // template.
            RoomData baseRoom = mapRooms[Random.Range(0, mapRooms.Count)];

            //create more normal rooms
            RoomData newRoom = GetAvailableRoom();
            int width = newRoom.width;
            int height = newRoom.height;

            CreateRoom(baseRoom, width, height, newRoom);
        }

        //order rooms by depth
        List<RoomData> roomsOrdered = mapRooms.OrderByDescending(x => x.depth).ToList();
        Vector2Int lastRoomSize = new Vector2Int(10, 10);
        if (GameController.Instance.persistenceController.saveData.lap == 3) {
            lastRoomSize = new Vector2Int(EnvironmentController.Instance.bossRoomSize.x, EnvironmentController.Instance.bossRoomSize.y);
        }

        //Generate last wave room
        if (minFinalDistance <= roomsOrdered[0].depth) {
            bool created = false;
            int i = 0;
            while (!created && i < roomsOrdered.Count && roomsOrdered[i].depth >= minFinalDistance) {
                RoomData finalBaseRoom = roomsOrdered[i];

                //variable final room size
                if (CreateRoom(finalBaseRoom, lastRoomSize.x, lastRoomSize.y)) {
                    lastRoom = mapRooms.Last();
                    lastRoom.roomType = RoomType.Final;
                    created = true;
                } else {
                    i++;
                }
            }
        }

        //Redo the map if LastRoom wasnt found
        if (lastRoom == null) {
            tries++;
            // Each retry keeps drawing from the already advanced Random state, so the rerun
            // produces a different layout.
            if (tries > 5) {
                seed++;
            }
            GenerateRooms();
        } else {
            roomList.Clear();
            rooms3D.Clear();

            //generate First Room
            Generate3DRoom(firstRoom, 0);

            // firstRoom is generated first, so roomList[0] is always its object.
            Room3D beginningRoom = roomList[0].GetComponent<Room3D>();

            if (beginningRoom != null)
            {
                GameController.Instance.player.transform.position = new Vector3(beginningRoom.centroid.x, beginningRoom.centroid.y + 1, beginningRoom.centroid.z);
            }

            for (int i = 1; i < mapRooms.Count; i++) {
                Generate3DRoom(mapRooms[i], i);
            }

            // Called only after every Room3D exists, so the map UI sees the complete set.
            GameController.Instance.hudManager.uiMap.Generate();

            if (beginningRoom != null) {
                beginningRoom.cleared = true;
                beginningRoom.ShowRoom();
                current = beginningRoom;

                if (GameController.Instance.persistenceController.saveData.lap == 3) {
                    GameController.Instance.player.SetLight(true);
                }

                // The fade-out starts at 1 s. The title and the switch to inGame follow at 1.5 s.
                DOVirtual.DelayedCall(1, () => {
                    ScreenFx.Instance.FadeOut(0.5f, Color.white);
                });

                DOVirtual.DelayedCall(1.5f, () => {
                    GameController.Instance.hudManager.mapInfoHud.SetMapInitialTitle(EnvironmentController.Instance.mapName, GameController.Instance.persistenceController.saveData.world + "-" + GameController.Instance.persistenceController.saveData.lap);
                    GameController.Instance.currentGameState = GameStateType.inGame;
                });
            }
        }
    }

    private bool CreateRoom(RoomData baseRoom, int width, int height, RoomData pdr = null) {
        // The entry room takes at most one door, so it always connects to exactly one neighbor.
        if (baseRoom.roomType == RoomType.Initial && baseRoom.doorPositions.Count != 0) {
            return false;
        }

        CardinalType cardinal = baseRoom.GetPossibleCardinal();

        if (cardinal == CardinalType.None) {
            return false;
        }

        RoomData newRoom = new RoomData();
        newRoom.width = width;
        newRoom.height = height;

        Vector3 baseEntry = baseRoom.GetRandomPossibleDoorPosition(cardinal);
        Vector3 newEntry = newRoom.GetRandomPossibleDoorPosition(cardinal.Opposite());

        // The two Move calls pass baseEntry plus the base room's position, then minus newEntry,
        // aiming to put the new room's entry cell on the base room's chosen door.
        newRoom.Move(baseEntry + (Vector3)baseRoom.position);
        newRoom.Move(-newEntry);

        //not collides with another Room
        if (!mapRooms.Exists(room => room.CollidesWith(newRoom))) {
            //fill dificulty
            if (pdr != null) {
                newRoom.roomNb = pdr.roomNb;
                newRoom.hardLevel = pdr.hardLevel;
                newRoom.staticTiles = pdr.staticTiles;
                newRoom.waveTiles = pdr.waveTiles;
                newRoom.rewardTiles = pdr.rewardTiles;
            }

            newRoom.entryPosition = newEntry;
            newRoom.doorPositions.Add(newEntry);
            // The cardinal value minus one selects the neighbor slot. The new room records its
            // base on the opposite side, and the base records the new room on the chosen side.
            newRoom.neighbors[(int)cardinal.Opposite() - 1] = baseRoom;
            newRoom.availableDoors -= 1;
            newRoom.roomType = RoomType.None;
            // Depth counts doors from the entry room, which GenerateRooms uses to choose the final
            // room.
            newRoom.depth = 1 + baseRoom.depth;

            baseRoom.doorPositions.Add(baseEntry);
            baseRoom.neighbors[(int)cardinal - 1] = newRoom;
            baseRoom.availableDoors -= 1;

            mapRooms.Add(newRoom);

            return true;
        }

        return false;
    }

    private void Generate3DRoom(RoomData myRoomData, int index) {
        GameObject roomObject = new GameObject();
        roomObject.transform.SetParent(transform);
        roomObject.transform.position = new Vector3(myRoomData.position.x, transform.position.y, myRoomData.position.y);
        roomObject.name = "Room " + index + " (" + myRoomData.roomNb + ")";

        Room3D newRoom = roomObject.AddComponent<Room3D>();
        newRoom.Init(myRoomData);
        newRoom.GenerateRoom();

        roomList.Add(roomObject);
        rooms3D.Add(newRoom);
    }

    private void CreatePercChart() {
		int lvl = GameController.Instance.player.plCharacter.level;

		if (lvl <= 0)
			lvl = 1;

		// Row 0 weights hard levels 0 to 9 and sums to 100. Each later row subtracts (row0[j] -
		// 10) / 200 from the row before it. Column 0 drops by 40 / 200 = 0.2 (50 to 49.8), while
		// column 9 gains 10 / 200 = 0.05. The differences sum to zero, so each row still totals
		// 100 while weight shifts toward harder rooms.
		float totalEnemies = 200;
		float[] difference = {10, 10, 10, 10, 10, 10, 10, 10, 10, 10};

		perChart = new float[lvl + 1][];
		perChart[0] = new float[] {50f, 25f, 12.5f, 6.3f, 3.2f, 1.6f, 0.8f, 0.4f, 0.2f, 0f };

		for (int i = 1; i <= lvl; i++) {
			perChart[i] = new float[perChart[i - 1].Length];

			for (int j = 0; j < perChart[i - 1].Length; j++)
			{
				float dif = perChart[0][j] - difference[j];
				perChart[i][j] = perChart[i - 1][j] - (dif / totalEnemies);
			}
		}
	}

    private RoomData GetAvailableRoom() {

		int lvl = GameController.Instance.player.plCharacter.level;

		// The roll walks the cumulative weights. On row 0, a roll of 60 passes 50 and stops at 75,
		// which picks hard level 1.
		float sortNb = Random.value * 100;
		float percNb = 0f;
		RoomData retorno = null;

		for (int i = 0; i < perChart[lvl].Length; i++)
		{
			percNb += perChart[lvl][i];

			if (sortNb < percNb)
			{
				retorno = GetAvailableRoomByHardLevel(i);
				break;
			}
		}

		// This falls back to a uniform pick when the roll exceeds the cumulative total or no
		// template has the chosen hard level.
		if (retorno == null)
			retorno = availableRooms[Random.Range(0, availableRooms.Count)];

		return retorno;
    }

	private RoomData GetAvailableRoomByHardLevel(int hardLevel) {
		RoomData retorno = null;

		List<RoomData> rooms = availableRooms.FindAll(x => x.hardLevel == hardLevel);

		if (rooms.Count > 0) {
			retorno = rooms[Random.Range(0, rooms.Count)];
		}

		// Returns null when no template has this hard level.
		return retorno;
	}
}
