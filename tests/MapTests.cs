/*
 * Tests of floors generated by MapGenerator, room fights and rewards, lap and world progress, the
 * legacy LevelGenerator, the minimap, and the room editor with its RoomsV2 text file. Floor and
 * EditorScene build a level with an EnvironmentController from Env and a RoomDatabase from
 * Database. The generator, editor and environment they create go into the env, map and editor
 * fields, which tests read after the setup callback. Rooms are entered by sending OnTriggerEnter
 * to RoomDoorTriggers, and built objects are counted by their "(Clone)" names. The editor test
 * rewrites the real rooms file and puts its text back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LevelGeneration;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>
    /// Enemy keys get an EnemyCharacter and only the Wave layer in Database; static keys get layers
    /// by name.
    /// </summary>
    static readonly string[] Enemies = { "Peachass", "Pepicat", "Berripop", "Vamps", "Kurito", "Cogluko", "BerripopMutant", "BigPeachass", "GhostPepicat" };
    static readonly string[] Statics = { "Ground", "Wall", "RuinA", "RuinB", "RuinC", "RuinD", "GroundTrap", "FireColumn", "WeaponRandom", "PowerRandom", "Chest" };
    /// <summary>
    /// The room file under the project's data path; J55 rewrites it and restores it.
    /// </summary>
    static readonly string RoomsFile = Application.dataPath + "/Resources/Rooms/RoomsV2.txt";

    /// <summary>
    /// Set inside the setup callbacks of Floor, EditorScene and J29, and read by the tests
    /// afterwards.
    /// </summary>
    EnvironmentController env;
    MapGenerator map;
    RoomControllerUI editor;

    [Fact]
    public void J26_GenerateFloor()
    {
        // Seed 3, with roomsPerMap (10, 14) and minFinalDistance 4 from Floor.
        Level level = Floor(3);
        Host.Run(2f);
        Room3D first = map.rooms3D[0];
        // Every room in rooms3D is built under the generator, and nothing else is.
        Assert.Equal(map.rooms3D.Count, map.GetComponentsInChildren<Room3D>().Length);
        // The room count is expected in 11 to 14, and the last room is the Final one.
        Assert.InRange(map.rooms3D.Count, 11, 14);
        Assert.Equal(RoomType.Final, map.rooms3D.Last().roomData.roomType);
        // The player starts on the first room's centroid, checked in x and z to 3 decimals.
        Assert.Equal(first.centroid.x, level.player.transform.position.x, 3);
        Assert.Equal(first.centroid.z, level.player.transform.position.z, 3);
        Room3D room = map.rooms3D.First(r => r.roomData.staticTiles.Count > 0);
        // Counts every clone except the door triggers. It should equal one ground per square plus
        // one per static tile, e.g. a 15 × 10 room with 3 static tiles gives 153.
        int built = room.GetComponentsInChildren<Transform>().Count(t => t.name.EndsWith("(Clone)") && t.GetComponent<RoomDoorTrigger>() == null);
        Assert.Equal(room.roomData.width * room.roomData.height + room.roomData.staticTiles.Count, built);
        // The environment's mapName "cementery" is expected to show as "Cemetery (1-1)".
        Assert.Equal("Cemetery (1-1)", level.hud.mapInfoHud.mapTitle.text);
        Assert.Equal(GameStateType.inGame, level.controller.currentGameState);
    }

    [Fact]
    public void J27_EnterRoomFightWavesCollectRewards()
    {
        Level level = Floor(3);
        Host.Run(2f);
        // The character gets a weapon before the fight.
        level.character.currWeapon = World.Prefab<BasicGun>("Revolver");
        // The first ordinary room that has enemies.
        Room3D room = map.rooms3D.First(r => r.roomData.waveTiles.Count > 0 && r.roomData.roomType == RoomType.None);
        Enter(level, room);
        Host.Step();
        EnemyCharacter[] enemies = room.GetComponentsInChildren<EnemyCharacter>();
        // One enemy per wave tile and one Door clone per door position once the room is entered.
        Assert.Equal(room.roomData.waveTiles.Count, enemies.Length);
        Assert.Equal(room.roomData.doorPositions.Count, Count(room, "Door(Clone)"));
        foreach (EnemyCharacter enemy in enemies)
            enemy.DoDead();
        Host.Run(0.5f);
        Assert.True(room.cleared);
        Assert.Empty(room.GetComponentsInChildren<EnemyCharacter>());
        Assert.Equal(0, Count(room, "Door(Clone)"));
        // Distinct keys, so a key used by two reward tiles is counted once; its Count already
        // finds both clones. Example: two Chest tiles and one WeaponRandom tile give 2 + 1 = 3.
        int rewards = room.roomData.rewardTiles.Select(t => t.myTile.nameKey).Distinct().Sum(key => Count(room, key + "(Clone)"));
        Assert.Equal(room.roomData.rewardTiles.Count, rewards);
        // The map title shows "Completed !!" once the room is cleared.
        Assert.Equal("Completed !!", level.hud.mapInfoHud.mapTitle.text);
    }

    [Fact]
    public void J28_NextLapOrWorld()
    {
        Level level = Floor(3);
        // Scene WoodMap is the scene loaded when the world goes up.
        Host.AddScene("WoodMap", 4, () => { });
        Host.Run(2f);
        // a room cleared just before: its "Completed !!" title still runs when the next lap loads
        level.character.currWeapon = World.Prefab<BasicGun>("Revolver");
        Room3D room = map.rooms3D.First(r => r.roomData.waveTiles.Count > 0 && r.roomData.roomType == RoomType.None);
        Enter(level, room);
        Host.Step();
        foreach (EnemyCharacter enemy in room.GetComponentsInChildren<EnemyCharacter>())
            enemy.DoDead();
        Host.Run(0.2f);
        Assert.Equal("Completed !!", level.hud.mapInfoHud.mapTitle.text);
        Room3D final = map.rooms3D.Last();
        Enter(level, final);
        // The final room holds exactly one end trigger.
        GameObject end = final.GetComponentsInChildren<EndMapTrigger>().Single().gameObject;
        Host.Send(end, "OnTriggerEnter", level.player.GetComponent<Collider>());
        // Reaching the end of lap 1 autosaves lap 2 and does not show the completed menu.
        Assert.Contains("\"lap\":2", Saved("autosave"));
        Assert.False(level.hud.gameCompletedMenu.gameCompletedMenuUI.activeSelf);

        // past lap 3 the world goes up: beyond world 1 the game is completed
        level.controller.persistenceController.saveData.lap = 3;
        Host.Send(end, "OnTriggerEnter", level.player.GetComponent<Collider>());
        Assert.True(level.hud.gameCompletedMenu.gameCompletedMenuUI.activeSelf);
        // After the completed menu, 3 s covers the wait before WoodMap loads.
        Host.Run(3f);
        Assert.Equal("WoodMap", Host.scene);
    }

    [Fact]
    public void J29_LapLightAndMapName()
    {
        // Lap 2 is autosaved before the level is built, so the environment reads it.
        PersistenceController saved = new PersistenceController();
        saved.saveData.lap = 2;
        saved.AutoSave();
        World.Level(() => env = Env());
        Host.Step();
        // lapColor is red, green, white, and lap 2 is expected to get the second one, green.
        Assert.Equal(Color.green, env.roomLight.color);
        // The environment's mapName is expected to read "Cemetery" after loading.
        Assert.Equal("Cemetery", env.mapName);
    }

    [Fact]
    public void J30_LegacyGenerator()
    {
        LevelGenerator gen = null;
        Level level = World.Level(() =>
        {
            SceneryDatabase scenery = World.Make<SceneryDatabase>("Scenery");
            scenery.walls.Add(Scenery("Rock", SceneryType.Wall));
            scenery.grounds.Add(Scenery("Floor", SceneryType.Ground));
            // The legacy generator gets its scenery, its door trigger and its boss from this
            // database rather than from Env.
            scenery.roomDoorTrigger = Host.Prefab("RoomTrigger");
            scenery.roomDoorTrigger.AddComponent<RoomDoorTrigger>();
            gen = World.Make<LevelGenerator>("LevelGenerator");
            // World.Wire is applied to the SymbolsController added to the generator.
            World.Wire(gen.gameObject.AddComponent<SymbolsController>());
            gen.file = "rooms";
            // Reads the "rooms" file with debug on, inside a 16 × 10 bound.
            gen.debugEnabled = true;
            gen.maxWidth = 16;
            gen.maxHeight = 10;
            gen.boss = Host.Prefab("Boss");
            gen.boss.AddComponent<EnemyCharacter>();
        });
        // Images on the minimap's room and transit objects.
        level.hud.uiMap.roomGO.AddComponent<Image>();
        level.hud.uiMap.transitGO.AddComponent<Image>();
        Host.Run(1f);
        SchematicRoom final = gen.lastRoom;
        // 21 to 30 rooms, each with one schematic room, and the last schematic is the Final one.
        Assert.InRange(gen.rooms.Count, 21, 30);
        Assert.Equal(gen.schematicRooms.Count, gen.rooms.Count);
        Assert.Equal(RoomType.Final, final.roomType);

        // the player stands in the final room: its entry trigger spawns the boss
        gen.current = final.room;
        Host.Send(final.room.GetComponentsInChildren<RoomDoorTrigger>()[0].gameObject, "OnTriggerEnter", level.player.GetComponent<Collider>());
        Assert.Single(final.room.GetComponentsInChildren<EnemyCharacter>());

        // a room whose pattern holds no enemy the symbols know is cleared once entered (its entry trigger is the one inside it)
        Room room = gen.rooms.First(r => r.scheme.pdr != null);
        gen.current = room;
        SchematicRoom s = room.scheme;
        // The entry trigger is the one strictly inside the room's rectangle. The schematic's y
        // position runs along world z.
        RoomDoorTrigger entry = room.GetComponentsInChildren<RoomDoorTrigger>().Single(t => t.transform.position.x > s.position.x && t.transform.position.x < s.position.x + s.width
            && t.transform.position.z > s.position.y && t.transform.position.z < s.position.y + s.height);
        Host.Send(entry.gameObject, "OnTriggerEnter", level.player.GetComponent<Collider>());
        Assert.True(room.cleared);

        // an instant wall shows at once and says so
        SceneryObjectController wall = room.GetComponentsInChildren<SceneryObjectController>()[0];
        bool shown = false;
        wall.instant = true;
        wall.ShowObject(1f, 1f, () => shown = true);
        // One step is enough for an instant wall to call its completion callback.
        Host.Step();
        Assert.True(shown);
    }

    [Fact]
    public void J47_MinimapAndRoomStats()
    {
        Level level = Floor(3);
        Host.Run(2f);
        Room3D room = map.rooms3D.First(r => r.roomData.waveTiles.Count > 0 && r.roomData.roomType == RoomType.None);
        // The first UI element is the room's shape, parented to the minimap's rooms container.
        RectTransform shape = room.uiElements[0].GetComponent<RectTransform>();
        Assert.Same(level.hud.uiMap.rooms, shape.parent);
        // Placed at the room's grid position and sized width × height, e.g. a room at (20, 10) of
        // size 15 × 10 gets anchoredPosition (20, 10) and sizeDelta (15, 10).
        Assert.Equal(room.roomData.position, shape.anchoredPosition);
        Assert.Equal(new Vector2(room.roomData.width, room.roomData.height), shape.sizeDelta);
        // Two elements plus one per door.
        Assert.Equal(2 + room.roomData.doorPositions.Count, room.uiElements.Count);
        // The starting room's elements are visible; another room's stay hidden until it is
        // entered.
        Assert.All(map.rooms3D[0].uiElements, e => Assert.True(e.activeSelf));
        Assert.All(room.uiElements, e => Assert.False(e.activeSelf));
        Enter(level, room);
        Assert.All(room.uiElements, e => Assert.True(e.activeSelf));
        // Entering fills the info HUD with the room's enemy count and hard level.
        Assert.Equal("Enemies: " + room.roomData.waveTiles.Count, level.hud.mapInfoHud.roomEnmNb.text);
        Assert.Equal("Level: " + room.roomData.hardLevel, level.hud.mapInfoHud.roomHardNb.text);
    }

    [Fact]
    public void J55_EditSaveAndDeleteRooms()
    {
        // The file's text is kept here so the finally block can restore it whatever the test does
        // to the file.
        string original = File.ReadAllText(RoomsFile);
        try
        {
            EditorScene();
            Host.Step();
            // The file's room blocks, which also fixes how many room entries the editor's grid
            // must show.
            List<string> rooms = Blocks(original);
            Assert.Equal(rooms.Count, RoomUIs().Length);
            editor.NewRoomBtn();
            Host.Step();
            // Paint selects a layer, then a tile, then a square, in that order.
            Paint(editor.staticLayer, "RuinA", 3, 4);
            Paint(editor.staticLayer, "Wall", 1, 1);
            Paint(editor.wave1Layer, "Peachass", 5, 5);
            Paint(editor.rewardLayer, "Chest", 6, 6);
            // The wall painted on square (1, 1) is not kept: the square stays Ground and the saved
            // block has no Wall line.
            Assert.Equal(TileType.Ground, Square(1, 1).myTileStatic.type);
            // An empty hard-level input is saved as 0 in the header "/str|10|10|0".
            editor.currHardInput.text = "";
            editor.SaveRoom();
            // The new 10 × 10 room is appended after the existing blocks, one line per painted
            // tile, ending with a newline.
            string added = string.Join(Environment.NewLine, "/str|10|10|0", "stc|3|4|RuinA", "wav|5|5|Peachass", "rwd|6|6|Chest", "/end", "");
            Assert.Equal(string.Concat(rooms) + added, File.ReadAllText(RoomsFile));

            // Deleting room 0 removes the first block and keeps the new one at the end.
            RoomUIs().First(r => r.roomId == 0).OnDeleteClick();
            Assert.Equal(string.Concat(rooms.Skip(1)) + added, File.ReadAllText(RoomsFile));
            // Two more rooms are created and saved; after each save exactly one room entry is
            // selected.
            for (int i = 0; i < 2; i++)
            {
                editor.NewRoomBtn();
                Host.Step();
                editor.SaveRoom();
                Assert.Single(RoomUIs(), r => r.selected);
            }
        }
        finally
        {
            File.WriteAllText(RoomsFile, original);
        }
    }

    [Fact]
    public void J56_PlayTestRoom()
    {
        Level level = EditorScene();
        Host.Step();
        // Selecting the first room; in the editor the player has no control.
        RoomUIs()[0].OnClick();
        Assert.False(level.player.canControl);
        // Play mode builds that room alone under RoomTest, titled "Room #1", and gives the player
        // control.
        editor.PlayRoomBtn();
        RoomTest test = editor.roomTest;
        Room3D room = test.GetComponentsInChildren<Room3D>().Single();
        Assert.Equal("Room #1", test.roomName.text);
        Assert.True(test.roomEditorPlayPanel.activeSelf);
        Assert.True(level.player.canControl);
        // Starting the room spawns its two enemies.
        test.StartRoomBtn();
        Host.Step();
        Assert.Equal(2, room.GetComponentsInChildren<EnemyCharacter>().Length);
        test.GodModeChangeBtn(true);
        Assert.True(level.character.godmode);
        // Exiting removes the test room, goes back to the main panel and takes control away again.
        test.ExitBtn();
        Host.Step();
        Assert.Empty(test.GetComponentsInChildren<Room3D>());
        Assert.True(test.roomEditorMainPanel.activeSelf);
        Assert.False(level.player.canControl);
    }

    [Fact]
    public void RoomFiles_ReadWriteAndOldFormatExport()
    {
        // The room database must exist before RoomData parses keys.
        Host.Build(() => Database());
        List<string> blocks = Blocks(File.ReadAllText(RoomsFile));
        foreach (string block in blocks)
            Assert.Equal(block, new RoomData(block).GetRawString());
        RoomData room = new RoomData(blocks[1]);
        // The second block is 15 × 10 at hard level 0. Its second static tile is a Wall at (4,
        // 10), and it has 2 wave tiles and 1 reward tile.
        Assert.Equal((15, 10, 0), (room.width, room.height, room.hardLevel));
        TileData wall = room.staticTiles[1];
        Assert.Equal((4, 10, TileType.Wall), (wall.posX, wall.posY, wall.myTile.type));
        Assert.Equal((2, 1), (room.waveTiles.Count, room.rewardTiles.Count));

        // old format: "+n" is stored as n-1, a 1-tile border is added, digits are enemies and letters static tiles
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            World.Make<RoomControllerUI>("RoomEditor").ExportFromOldFormat();
        }
        finally
        {
            Console.SetOut(console);
        }
        // The export prints a count line and then three blocks in the RoomsV2 format.
        string expected = string.Join(Environment.NewLine, "3 rooms from old format",
            "/str|10|7|0", "stc|2|3|RuinA", "wav|2|6|Peachass", "wav|4|3|Pepicat", "stc|4|6|RuinB", "/end",
            "/str|12|7|1", "stc|2|3|Wall", "wav|2|8|Berripop", "stc|3|5|Chest", "wav|4|3|Vamps", "stc|4|8|Wall", "/end",
            "/str|10|7|2", "wav|2|3|Kurito", "stc|2|6|GroundTrap", "stc|3|4|PowerRandom", "stc|4|3|FireColumn", "wav|4|6|Cogluko", "/end", "");
        Assert.Contains(expected, log.ToString());
    }

    [Fact]
    public void MapGeneration_RoomsApartFinalDeepLinkedThroughOppositeSides()
    {
        // Eight seeds, each on a fresh host.
        for (int seed = 1; seed <= 8; seed++)
        {
            Host.Reset();
            Floor(seed);
            // These values are set after World.Level but before the first Step; the test expects
            // the generation to use them.
            map.roomsPerMap = new Vector2Int(20, 30);
            map.minFinalDistance = 8;
            Host.Step();
            List<RoomData> rooms = map.rooms3D.Select(r => r.roomData).ToList();
            foreach (RoomData a in rooms)
            {
                foreach (RoomData b in rooms.Where(b => b != a))
                    Assert.False(a.position.x < b.position.x + b.width && b.position.x < a.position.x + a.width && a.position.y < b.position.y + b.height && b.position.y < a.position.y + a.height, "rooms overlap, seed " + seed);
            }
            // The single Final room must be at least minFinalDistance (8) deep.
            Assert.True(rooms.Single(r => r.roomType == RoomType.Final).depth >= map.minFinalDistance, "final room too close, seed " + seed);
            // Every room except the first hangs off one parent exactly one level shallower.
            foreach (RoomData room in rooms.Skip(1))
            {
                // South/North and West/East are the index pairs 0/1 and 2/3
                RoomData parent = room.neighbors.Single(n => n != null && n.depth == room.depth - 1);
                // side is where the child sits in the parent's neighbor array.
                int side = Array.IndexOf(parent.neighbors, room);
                Vector3 entry = room.entryPosition.Value;
                // side ^ 1 is the opposite side: 0↔1 and 2↔3. The child must link back to its
                // parent there.
                Assert.Same(parent, room.neighbors[side ^ 1]);
                // The entry's z stores its side plus one, e.g. a child on the parent's side 0
                // enters on side 1, so entry.z is 2.
                Assert.Equal(side ^ 1, (int)entry.z - 1);
                // The parent must have a door on the same grid square as the child's entry, with
                // the door's z equal to side + 1.
                Assert.Contains(parent.doorPositions, d => (parent.position + (Vector2)d).Equals(room.position + (Vector2)entry) && (int)d.z == side + 1);
            }
        }
    }

    Level Floor(int seed)
    {
        Level level = World.Level(() =>
        {
            env = Env();
            Database();
            map = World.Make<MapGenerator>("Map");
            map.seed = seed;
            // Defaults for most tests: 10 to 14 rooms and a Final room at least 4 deep.
            map.roomsPerMap = new Vector2Int(10, 14);
            map.minFinalDistance = 4;
        });
        // The transit image and the title's CanvasGroup are added to the HUD objects after the
        // level is built.
        level.hud.uiMap.transitGO.AddComponent<Image>();
        level.hud.mapInfoHud.recMainTitle.gameObject.AddComponent<CanvasGroup>();
        return level;
    }

    Level EditorScene()
    {
        return World.Level(() =>
        {
            env = Env();
            Database();
            editor = World.Make<RoomControllerUI>("RoomEditor");
            // Each editor prefab gets an Image through UIPrefab.
            editor.roomSquareUIPrefab = UIPrefab<RoomSquareUI>("Square");
            editor.tileSelectorElementUIPrefab = UIPrefab<TileElementUI>("TileElement");
            editor.roomUIPrefab = UIPrefab<RoomUI>("RoomUI");
            editor.staticLayer = Layer(RoomLayerType.Static);
            editor.wave1Layer = Layer(RoomLayerType.Wave);
            editor.rewardLayer = Layer(RoomLayerType.Reward);
            // RoomTest is the play-mode host that J56 drives.
            editor.roomTest = World.Make<RoomTest>("RoomTest");
        });
    }

    static EnvironmentController Env()
    {
        EnvironmentController environment = World.Make<EnvironmentController>("Environment");
        // Spelled "cementery"; the tests expect "Cemetery" in the titles.
        environment.mapName = "cementery";
        environment.grounds.Add(Host.Prefab("Floor"));
        environment.walls.Add(Host.Prefab("Rock"));
        environment.doors.Add(Host.Prefab("Door"));
        // Three lap colours, indexed by lap as J29 checks.
        environment.lapColor.AddRange(new[] { Color.red, Color.green, Color.white });
        environment.roomTrigger = Host.Prefab("RoomTrigger");
        environment.roomTrigger.AddComponent<RoomDoorTrigger>();
        environment.endRoomTrigger = Host.Prefab("EndTrigger");
        environment.endRoomTrigger.AddComponent<EndMapTrigger>();
        GameObject boss = Host.Prefab("Boss");
        // The boss prefab's EnemyCharacter is flagged isBoss.
        boss.AddComponent<EnemyCharacter>().isBoss = true;
        environment.boss.Add(boss);
        return environment;
    }

    // A tile per key of the room files; enemy prefabs hold an EnemyCharacter
    static void Database()
    {
        RoomDatabase db = World.Make<RoomDatabase>("RoomDatabase");
        foreach (string key in Statics.Concat(Enemies))
        {
            bool enemy = Enemies.Contains(key);
            GameObject prefab = Host.Prefab(key);
            if (enemy)
                prefab.AddComponent<EnemyCharacter>();
            // Enemies go on the Wave layer only. Ground goes on all three layers. Chest and the
            // Random tiles go on Static and Reward, and every other key on Static only.
            RoomLayerType[] layers = enemy ? new[] { RoomLayerType.Wave } : key == "Ground" ? new[] { RoomLayerType.Static, RoomLayerType.Wave, RoomLayerType.Reward }
                : key == "Chest" || key.EndsWith("Random") ? new[] { RoomLayerType.Static, RoomLayerType.Reward } : new[] { RoomLayerType.Static };
            // BerripopMutant has a differently spelled enum member; every other key is parsed by
            // its name.
            TileType type = key == "BerripopMutant" ? TileType.BerrypopMutant : Enum.Parse<TileType>(key);
            db.tiles.Add(new TileBase { nameKey = key, type = type, prefab = prefab, layerType = layers });
        }
    }

    static GameObject Scenery(string name, SceneryType type)
    {
        GameObject prefab = Host.Prefab(name);
        SceneryObjectController scenery = prefab.AddComponent<SceneryObjectController>();
        // Walls and grounds for the legacy generator are Forest scenery.
        scenery.environmentType = EnvironmentType.Forest;
        scenery.sceneryType = type;
        return prefab;
    }

    static T UIPrefab<T>(string name) where T : Component
    {
        T prefab = World.Prefab<T>(name);
        prefab.gameObject.AddComponent<Image>();
        return prefab;
    }

    RoomLayerUI Layer(RoomLayerType type)
    {
        // Named after its layer type, placed under the editor and linked back to it.
        RoomLayerUI layer = World.Make<RoomLayerUI>(type.ToString(), editor.transform);
        layer.gameObject.AddComponent<Image>();
        layer.layerType = type;
        layer.roomControllerUI = editor;
        return layer;
    }

    RoomUI[] RoomUIs()
    {
        return editor.myRoomsGrid.GetComponentsInChildren<RoomUI>();
    }

    RoomSquareUI Square(int x, int y)
    {
        // Single fails the test unless exactly one square has these coordinates.
        return editor.myRoomGrid.GetComponentsInChildren<RoomSquareUI>().Single(s => s.posX == x && s.posY == y);
    }

    void Paint(RoomLayerUI layer, string key, int x, int y)
    {
        layer.OnClick();
        editor.myTileSelectorGrid.GetComponentsInChildren<TileElementUI>().Single(t => t.myTile.nameKey == key).OnClick();
        Square(x, y).OnClick();
    }

    static void Enter(Level level, Room3D room)
    {
        // The entry trigger is the one with no cardinal direction; the others carry a direction.
        RoomDoorTrigger entry = room.GetComponentsInChildren<RoomDoorTrigger>().Single(t => t.cardinal == CardinalType.None);
        Host.Send(entry.gameObject, "OnTriggerEnter", level.player.GetComponent<Collider>());
    }

    static int Count(Component root, string name)
    {
        // Exact name match, so "Door(Clone)" counts only door copies.
        return root.GetComponentsInChildren<Transform>().Count(t => t.name == name);
    }

    // The room blocks of a RoomsV2 text, comments and blank lines left out
    static List<string> Blocks(string text)
    {
        List<string> blocks = new List<string>();
        string block = "";
        // Carriage returns are dropped first, so files with either line ending split the same way.
        foreach (string line in text.Replace("\r", "").Split('\n').Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
        {
            // Each line is rejoined with Environment.NewLine, so concatenated blocks compare equal
            // to the file the editor writes in J55.
            block += line + Environment.NewLine;
            // Only a line starting with /end closes a block; lines after the last /end are never
            // added.
            if (line.StartsWith("/end"))
            {
                blocks.Add(block);
                block = "";
            }
        }
        return blocks;
    }
}
