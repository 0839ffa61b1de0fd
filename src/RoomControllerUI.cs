/*
 * Drives a room editor: it reads room definitions from a text resource, shows them as selectable
 * list entries, draws the selected room as a grid of clickable squares, and writes the whole list
 * back to that text file. Start builds the tile palette, parses the rooms, then creates a list
 * entry for each one. Selecting an entry calls LoadRoom, which rebuilds the grid and places the
 * stored tiles layer by layer. Squares and palette entries call back into this component, which
 * holds the shared brush, active layer and dirty flag. Saving reads the editable interior back out
 * of the grid and rewrites the file from the list entries in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class RoomControllerUI : MonoBehaviour {

    [Header("Prefabs")]
    public RoomSquareUI roomSquareUIPrefab;
    public TileElementUI tileSelectorElementUIPrefab;
    public RoomUI roomUIPrefab;

    [Header("Grid Groups")]
    public GridLayoutGroup myRoomGrid;
    public GridLayoutGroup myTileSelectorGrid;
    public GridLayoutGroup myRoomsGrid;

    [Header("Current Room")]
    public Vector2Int currRoomSize;
    public GameObject currRoomParamBlock;
    public RoomUI currRoomSelected;
    /// <summary>
    /// Layer the brush paints into. Squares read it in UpdateState to choose which sprite to show,
    /// so it must be set before they redraw.
    /// </summary>
    public RoomLayerType currLayer;

    [Header("Controls")]
    public TMP_InputField currWidthInput;
    public TMP_InputField currHeightInput;
    public TMP_InputField currHardInput;
    public Slider zoomSlider;
    public GameObject dirtyMessage;

    [Header("Layers")]
    public RoomLayerUI staticLayer;
    public RoomLayerUI wave1Layer;
    public RoomLayerUI rewardLayer;

    [Header("Others")]
    public RoomTest roomTest;
    public TileBase currTileSelected;

    /// <summary>
    /// Set by resizing and by any square edit, and cleared by SaveRoom and HideDirtyAlert. While it
    /// is set, NewRoomBtn shows the alert instead of replacing the grid.
    /// </summary>
    public bool roomDirty = false;

    /// <summary>
    /// Squares of the grid on screen, built row by row. Every lookup by position scans this list.
    /// </summary>
    private List<RoomSquareUI> currRoom = new List<RoomSquareUI>();
    private List<TileElementUI> tileSelectorList = new List<TileElementUI>();
    /// <summary>
    /// List entries in display order. Their roomId values ascend, and SaveRoom relies on this when
    /// it takes the last id plus one.
    /// </summary>
    private List<RoomUI> roomUIList = new List<RoomUI>();

    /// <summary>
    /// Rooms parsed by LoadRooms. GenerateRooms turns each into a list entry, and from then on
    /// edits live in roomUIList, not here.
    /// </summary>
    private List<RoomData> rooms = new List<RoomData>();

    // ---------------------------------------------------------

    void Start() {
        // Order matters: the palette must exist before any LoadRoom, because SelectLayer filters
        // it, and rooms must be parsed before GenerateRooms lists them.
        GenerateTilesSelector();
        LoadRooms();
        GenerateRooms();
    }

    /// <summary>
    /// Converts the older text layout to the current one and only logs the result. In the old text,
    /// '#' lines and blank lines are skipped, a '/' line starts a new room and flushes the previous
    /// one, a '+' line sets the hardness, and any other line is a grid row.
    /// </summary>
    public void ExportFromOldFormat() {
        TextAsset oldRoomsTxt = Resources.Load("Rooms/rooms") as TextAsset;
        int count = 0;
        string exportText = string.Empty;

        if (oldRoomsTxt != null) {
            string[] rmsString = oldRoomsTxt.text.Replace("\r", string.Empty).Split("\n"[0]);
            List<string> currRmString = null;
            // This is not reset between rooms. A room takes the last '+' value read before its
            // text is flushed, which can be a value set for an earlier room. A '+' line that fails
            // to parse sets it to 0.
            int hardLvl = 0;
            foreach (string str in rmsString) {
                if (str.StartsWith("#") || str.Trim().Length == 0) {
                    continue;
                }
                // Rows seen before the first '/' line are dropped, because currRmString is still
                // null.
                if (str.StartsWith("/")) {
                    if (currRmString != null) {
                        exportText += ExportRoom(currRmString.ToArray(), hardLvl);
                    }
                    currRmString = new List<string>();
                    count++;
                } else if (str.StartsWith("+")) {
                    int.TryParse(str.Substring(1), out hardLvl);
                } else {
                    if (currRmString != null)
                        currRmString.Add(str);
                }
            }
            // The final room has no following '/' line, so it is flushed here.
            if (currRmString != null) {
                exportText += ExportRoom(currRmString.ToArray(), hardLvl);
            }
        }
        Debug.Log(count + " rooms from old format" + Environment.NewLine + exportText);
    }

    /// <summary>
    /// Builds one room block. The old grid has no wall border, so width and height each grow by 2
    /// and every cell shifts by one row and one column. Old hardness counts from 1 and is lowered
    /// by one, never below 0. Example: three rows of four characters with '+2' give '/str|6|5|1'.
    /// </summary>
    private string ExportRoom(string[] room, int hardLvl) {
        if (hardLvl > 0)
            hardLvl--;
        int height = room.Length;
        // Width comes from the first row only. Shorter or longer rows still emit their own cells.
        int width = room[0].Length;
        string newRoom = "/str|" + (width + 2) + "|" + (height + 2) + "|" + hardLvl + Environment.NewLine;
        int posX = 1;
        int posY = 1;
        // Each entry is written with the row first, then the column. 'X' and space emit nothing,
        // '0' to '8' go to the wave layer, and 'A' to 'J' go to the static layer. Any other
        // character is skipped but still advances the column.
        foreach (string str in room) {
            posX = 1;
            foreach (Char c in str) {
                switch (c) {
                    case 'X':
                        break;
                    case ' ':
                        break;
                    case '0':       // Peachass
                        newRoom += "wav|" + posY + "|" + posX + "|Peachass" + Environment.NewLine;
                        break;
                    case '1':       // Pepicat
                        newRoom += "wav|" + posY + "|" + posX + "|Pepicat" + Environment.NewLine;
                        break;
                    case '2':       // Berripop
                        newRoom += "wav|" + posY + "|" + posX + "|Berripop" + Environment.NewLine;
                        break;
                    case '3':       // Vamp
                        newRoom += "wav|" + posY + "|" + posX + "|Vamps" + Environment.NewLine;
                        break;
                    case '4':       // Kurito
                        newRoom += "wav|" + posY + "|" + posX + "|Kurito" + Environment.NewLine;
                        break;
                    case '5':       // Cogluko
                        newRoom += "wav|" + posY + "|" + posX + "|Cogluko" + Environment.NewLine;
                        break;
                    case '6':       // BerripopMutant
                        newRoom += "wav|" + posY + "|" + posX + "|BerripopMutant" + Environment.NewLine;
                        break;
                    case '7':       // BigPeachass
                        newRoom += "wav|" + posY + "|" + posX + "|BigPeachass" + Environment.NewLine;
                        break;
                    case '8':       // GhostPepicat
                        newRoom += "wav|" + posY + "|" + posX + "|GhostPepicat" + Environment.NewLine;
                        break;
                    case 'A':       // RuinA
                        newRoom += "stc|" + posY + "|" + posX + "|RuinA" + Environment.NewLine;
                        break;
                    case 'B':       // RuinB
                        newRoom += "stc|" + posY + "|" + posX + "|RuinB" + Environment.NewLine;
                        break;
                    case 'C':       // RuinC
                        newRoom += "stc|" + posY + "|" + posX + "|RuinC" + Environment.NewLine;
                        break;
                    case 'D':       // RuinD
                        newRoom += "stc|" + posY + "|" + posX + "|RuinD" + Environment.NewLine;
                        break;
                    case 'E':       // Wall
                        newRoom += "stc|" + posY + "|" + posX + "|Wall" + Environment.NewLine;
                        break;
                    case 'F':       // WeaponRandom
                        newRoom += "stc|" + posY + "|" + posX + "|WeaponRandom" + Environment.NewLine;
                        break;
                    case 'G':       // PowerRandom
                        newRoom += "stc|" + posY + "|" + posX + "|PowerRandom" + Environment.NewLine;
                        break;
                    case 'H':       // Chest
                        newRoom += "stc|" + posY + "|" + posX + "|Chest" + Environment.NewLine;
                        break;
                    case 'I':       // GroundTrap
                        newRoom += "stc|" + posY + "|" + posX + "|GroundTrap" + Environment.NewLine;
                        break;
                    case 'J':       // FireColumn
                        newRoom += "stc|" + posY + "|" + posX + "|FireColumn" + Environment.NewLine;
                        break;
                }
                posX++;
            }
            posY++;
        }
        newRoom += "/end" + Environment.NewLine;

        Debug.Log(newRoom);
        Debug.Log("-----------------------------------------------------------------------");

        return newRoom;
    }

    // TILE SELECTOR

    public void GenerateTilesSelector() {
        tileSelectorList.Clear();
        foreach (TileBase tile in RoomDatabase.Instance.tiles) {
            GameObject newTile = Instantiate(tileSelectorElementUIPrefab.gameObject, myTileSelectorGrid.transform);
            TileElementUI tileElementUI = newTile.GetComponent<TileElementUI>();
            tileElementUI.myTile = tile;
            tileElementUI.roomControllerUI = this;
            // Entries start hidden. SelectLayer later shows only those that the active layer
            // accepts.
            tileElementUI.UpdateState();
            tileSelectorList.Add(tileElementUI);
            tileElementUI.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Marks every palette entry whose tile has the given type. If several match, the last one
    /// becomes the brush. If none match, the brush is left as it was.
    /// </summary>
    public void SelectTileBrush(TileType tileType) {
        foreach (TileElementUI tileSelector in tileSelectorList) {
            tileSelector.selected = false;
            if (tileSelector.myTile.type == tileType) {
                tileSelector.selected = true;
                currTileSelected = tileSelector.myTile;
            }
            tileSelector.UpdateState();
        }
    }

    // BTNs ACTIONS

    public void PlayRoomBtn() {
        // Takes a snapshot of the grid as it stands, unsaved edits included. The selected entry's
        // room number is copied over, while an unsaved new room keeps the default.
        RoomData rom = SaveCurrentRoom();
        if (currRoomSelected != null) {
            rom.roomNb = currRoomSelected.myRoom.roomNb;
        }
        roomTest.Generate3DRoom(rom);
    }

    public void NewRoomBtn() {
        if (!roomDirty) {
            // Default blank room: 10 by 10 with hardness 0.
            NewRoomBtn(10, 10, 0);
        } else {
            ShowDirtyAlert();
        }
    }

    /// <summary>
    /// Loads an empty RoomData, so only the generated walls and ground appear. The selection is
    /// cleared after LoadRoom, so a later SaveRoom appends a new list entry instead of overwriting
    /// one.
    /// </summary>
    public void NewRoomBtn(int w, int h, int hardlvl) {
        RoomData newRoom = new RoomData();
        newRoom.width = w;
        newRoom.height = h;
        newRoom.hardLevel = hardlvl;
        LoadRoom(newRoom);
        currRoomSelected = null;
    }

    /// <summary>
    /// Fills the grid with fresh squares but does not destroy the old ones, so callers such as
    /// LoadRoom destroy them first. Below 5 in either dimension, it logs an error and leaves the
    /// grid empty.
    /// </summary>
    public void NewRoom(int w, int h) {
        if (w < 5 || h < 5) {
            Debug.LogError("Room must be greater than 5");
            return;
        }
        currRoom.Clear();
        currRoomSize = new Vector2Int(w, h);
        // The larger dimension sets the layout constraint. For example, 12 wide by 8 high fixes 12
        // columns, while equal sides fix the row count.
        if (w > h) {
            myRoomGrid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            myRoomGrid.constraintCount = w;
        } else {
            myRoomGrid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            myRoomGrid.constraintCount = h;
        }
        for (int y = 0; y < h; y++) {
            for (int x = 0; x < w; x++) {
                TileBase _tile = RoomDatabase.Instance.GetTileByType(TileType.Ground);
                bool isLocked = false;
                // The outer ring is wall and the two outer rings are locked. For 10 by 10, rows
                // and columns 0 and 9 are wall, and 0, 1, 8 and 9 are locked, which leaves a 6 by
                // 6 editable interior.
                if (y == 0 || x == 0 || y == h - 1 || x == w - 1) {
                    _tile = RoomDatabase.Instance.GetTileByType(TileType.Wall);
                }
                if (y <= 1 || x <= 1 || y >= h - 2 || x >= w - 2) {
                    isLocked = true;
                }

                GameObject newSquare = Instantiate(roomSquareUIPrefab.gameObject, myRoomGrid.transform);
                RoomSquareUI sq = newSquare.GetComponent<RoomSquareUI>();
                sq.myTileStatic = _tile;
                // posX takes the row and posY the column, and the rest of the editor keeps this
                // convention.
                sq.posX = y;
                sq.posY = x;
                sq.locked = isLocked;
                sq.roomControllerUI = this;
                sq.UpdateState();
                currRoom.Add(sq);
            }
        }
    }

    public void DeleteRoom(int roomId) {
        // Removes the entry with this id and rewrites the file. If that entry was being edited,
        // the grid is destroyed and the parameter and layer controls are hidden. Remaining ids are
        // not renumbered.
        RoomUI delRm = roomUIList.Find(item => item.roomId == roomId);
        if (delRm == currRoomSelected) {
            foreach (RoomSquareUI rm in currRoom) {
                Destroy(rm.gameObject);
            }
            currRoom.Clear();
            currRoomSelected = null;
            currRoomParamBlock.SetActive(false);
            staticLayer.gameObject.SetActive(false);
            wave1Layer.gameObject.SetActive(false);
            rewardLayer.gameObject.SetActive(false);
        }
        Destroy(delRm.gameObject);
        roomUIList.Remove(delRm);
        SaveAssetRoom();
    }

    /// <summary>
    /// Only the unlocked interior is stored, rows and columns from 2 to size minus 3, because
    /// LoadRoom regenerates the border. A non-ground static tile hides the square's wave and reward
    /// tiles. On ground, wave and reward tiles are kept when they are set, named and not ground.
    /// Hardness that does not parse becomes 0.
    /// </summary>
    private RoomData SaveCurrentRoom() {
        RoomData newRoom = new RoomData();
        newRoom.width = currRoomSize.x;
        newRoom.height = currRoomSize.y;
        int.TryParse(currHardInput.text, out newRoom.hardLevel);

        foreach (RoomSquareUI tile in currRoom) {
            if (tile.posX > 1 && tile.posY > 1 && tile.posX < currRoomSize.y - 2 && tile.posY < currRoomSize.x - 2) {
                if (tile.myTileStatic.type != TileType.Ground) {
                    TileData newTile = new TileData(tile.posX, tile.posY, tile.myTileStatic, RoomLayerType.Static);
                    newRoom.staticTiles.Add(newTile);
                } else {
                    if (tile.myTileWave1 != null && !string.IsNullOrEmpty(tile.myTileWave1.nameKey) && tile.myTileWave1.type != TileType.Ground) {
                        TileData newTile = new TileData(tile.posX, tile.posY, tile.myTileWave1, RoomLayerType.Wave);
                        newRoom.waveTiles.Add(newTile);
                    }
                    if (tile.myTileReward != null && !string.IsNullOrEmpty(tile.myTileReward.nameKey) && tile.myTileReward.type != TileType.Ground) {
                        TileData newTile = new TileData(tile.posX, tile.posY, tile.myTileReward, RoomLayerType.Reward);
                        newRoom.rewardTiles.Add(newTile);
                    }
                }
            }
        }

        return newRoom;
    }

    public void SaveRoom() {
        RoomData newRoom = SaveCurrentRoom();

        if (currRoomSelected != null) {
            // Replace currRoomSelected
            currRoomSelected.myRoom = newRoom;
            currRoomSelected.UpdateState();
        } else {
            // Create New, replace currRoomSelected
            GameObject newRoomUI = Instantiate(roomUIPrefab.gameObject, myRoomsGrid.transform);
            RoomUI roomUI = newRoomUI.GetComponent<RoomUI>();
            // The new id is the last entry's id plus one, or 0 for an empty list. For example,
            // after ids 0, 1 and 4 it is 5. Selecting the entry reloads the grid from the data
            // just saved.
            roomUI.roomId = roomUIList.Count > 0 ? roomUIList[roomUIList.Count - 1].roomId + 1 : 0;
            roomUI.myRoom = newRoom;
            roomUI.roomControllerUI = this;
            roomUI.UpdateState();
            roomUIList.Add(roomUI);
            SelectRoom(roomUI.roomId);
        }

        roomDirty = false;
        // Rewrites the file with every entry, including the one just changed.
        SaveAssetRoom();
    }

    /// <summary>
    /// Overwrites the file with the entries in their current list order. This is the same text
    /// LoadRooms reads back through Resources.Load as Rooms/RoomsV2.
    /// </summary>
    private void SaveAssetRoom() {
        string roomsText = string.Empty;
        foreach (RoomUI roomUI in roomUIList) {
            roomsText += roomUI.myRoom.GetRawString();
        }
        File.WriteAllText(Application.dataPath + "/Resources/Rooms/RoomsV2.txt", roomsText);
    }

    // ROOM LIST

    public void LoadRooms() {
        // Lines are gathered until one starts with '/end', and then the block is parsed as one
        // room. '#' lines and blank lines are dropped, and text after the last '/end' is
        // discarded. roomNb counts from 1 in file order, so the third block gets 3.
        TextAsset newRoomsTxt = Resources.Load("Rooms/RoomsV2") as TextAsset;

        if (newRoomsTxt != null) {
            string[] rmsString = newRoomsTxt.text.Replace("\r", string.Empty).Split("\n"[0]);
            string currRmString = null;
            rooms.Clear();
            foreach (string str in rmsString) {
                if (str.StartsWith("#") || str.Trim().Length == 0) {
                    continue;
                }
                // Appending to null yields just the line, so the first line of each block needs no
                // special case.
                currRmString += str + Environment.NewLine;
                if (str.StartsWith("/end")) {
                    RoomData rm = new RoomData(currRmString);
                    rooms.Add(rm);
                    rm.roomNb = rooms.Count;
                    currRmString = null;
                }
            }
            Debug.Log(rooms.Count + " rooms loaded.");
        } else {
            Debug.LogError("No rooms found !!!");
        }
    }

    public void LoadRoom(RoomData myRoom) {
        // Rebuilds the grid from scratch: old squares are destroyed, NewRoom lays out walls and
        // ground, and the controls are shown. The static layer is selected, which also clears the
        // brush. Stored tiles are then placed by position, and any position that is not on the
        // grid is ignored.
        foreach (RoomSquareUI rm in currRoom) {
            Destroy(rm.gameObject);
        }
        currRoom.Clear();
        NewRoom(myRoom.width, myRoom.height);
        currRoomParamBlock.SetActive(true);
        staticLayer.gameObject.SetActive(true);
        wave1Layer.gameObject.SetActive(true);
        rewardLayer.gameObject.SetActive(true);
        // Selected before tiles are placed, so each square redraws in the static layer view.
        SelectLayer(staticLayer);
        currWidthInput.text = myRoom.width.ToString();
        currHeightInput.text = myRoom.height.ToString();
        currHardInput.text = myRoom.hardLevel.ToString();
        foreach (TileData rm in myRoom.staticTiles) {
            ChangeSquareRoomTileByPos(rm.posX, rm.posY, rm.myTile, RoomLayerType.Static);
        }
        foreach (TileData rm in myRoom.waveTiles) {
            ChangeSquareRoomTileByPos(rm.posX, rm.posY, rm.myTile, RoomLayerType.Wave);
        }
        foreach (TileData rm in myRoom.rewardTiles) {
            ChangeSquareRoomTileByPos(rm.posX, rm.posY, rm.myTile, RoomLayerType.Reward);
        }
    }

    public void GenerateRooms() {
        // List ids count from 0 in load order, one less than the roomNb that LoadRooms assigned.
        roomUIList.Clear();
        foreach (RoomData roomData in rooms) {
            GameObject newRoom = Instantiate(roomUIPrefab.gameObject, myRoomsGrid.transform);
            RoomUI roomUI = newRoom.GetComponent<RoomUI>();
            roomUI.roomId = roomUIList.Count;
            roomUI.myRoom = roomData;
            roomUI.roomControllerUI = this;
            roomUI.UpdateState();
            roomUIList.Add(roomUI);
        }
    }

    public void SelectRoom(int roomId) {
        // Loads the matching room into the grid and redraws every entry's highlight. An unknown id
        // deselects all entries and leaves the grid and currRoomSelected unchanged.
        foreach (RoomUI roomUI in roomUIList) {
            roomUI.selected = false;
            if (roomUI.roomId == roomId) {
                roomUI.selected = true;
                currRoomSelected = roomUI;
                LoadRoom(roomUI.myRoom);
            }
            roomUI.UpdateState();
        }
    }

    // UI ACTIONS

    public void SelectLayer(RoomLayerUI layer) {
        // A palette entry is shown only when its tile's layer list contains this layer. The brush
        // and every entry's selection are cleared. All squares then redraw, because what a square
        // shows depends on currLayer.
        staticLayer.selected = wave1Layer.selected = rewardLayer.selected = false;
        layer.selected = true;
        currLayer = layer.layerType;
        staticLayer.UpdateState();
        wave1Layer.UpdateState();
        rewardLayer.UpdateState();

        foreach (TileElementUI tileSelector in tileSelectorList) {
            // Stays true, meaning hide, unless the tile lists this layer.
            bool isLayer = true;
            foreach(RoomLayerType lt in tileSelector.myTile.layerType) {
                if (lt == layer.layerType) {
                    isLayer = false;
                }
            }
            if (isLayer) {
                tileSelector.gameObject.SetActive(false);
            } else {
                tileSelector.gameObject.SetActive(true);
            }
            currTileSelected = null;
            tileSelector.selected = false;
            tileSelector.UpdateState();
        }

        foreach (RoomSquareUI rm in currRoom) {
            rm.UpdateState();
        }
    }

    public void ChangeRoomZoom() {
        // The slider value sets both cell sides, so squares stay square.
        myRoomGrid.cellSize = new Vector2(zoomSlider.value, zoomSlider.value);
    }

    public void ChangeSquareRoomTileByPos(int posX, int posY, TileBase newTile, RoomLayerType layer) {
        // Finds the square by row and column with a linear scan, and a missing square is ignored.
        // The given tile replaces that layer's tile with no check on type or lock.
        RoomSquareUI item = currRoom.Find(sq => sq.posX == posX && sq.posY == posY);
        if (item != null) {
            if (layer == RoomLayerType.Static) {
                item.myTileStatic = newTile;
            } else if(layer == RoomLayerType.Wave) {
                item.myTileWave1 = newTile;
            } else if (layer == RoomLayerType.Reward) {
                item.myTileReward = newTile;
            }
            item.UpdateState();
        }
    }

    public void UpdateCurrRoomWidth() {
        // Unparsable text gives 0, which, like any value under 5, becomes 5. The grid is rebuilt
        // only when the width actually changes.
        int.TryParse(currWidthInput.text, out int w);
        if (w < 5)
            w = 5;
        if (w != currRoomSize.x) {
            ResizeCurrRoom(w, currRoomSize.y);
        }
    }

    public void UpdateCurrRoomHeight() {
        // Same rule as the width: values under 5, or text that does not parse, become 5.
        int.TryParse(currHeightInput.text, out int h);
        if (h < 5)
            h = 5;
        if (h != currRoomSize.y) {
            ResizeCurrRoom(currRoomSize.x, h);
        }
    }

    /// <summary>
    /// Builds a new grid of w by h squares. The three layers are copied from the old square at the
    /// same row and column only when that square existed and was unlocked; anything else starts as
    /// ground. The old squares are destroyed afterwards, and then the border is rebuilt.
    /// </summary>
    public void ResizeCurrRoom(int w, int h) {
        if (w > h) {
            myRoomGrid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            myRoomGrid.constraintCount = w;
        } else {
            myRoomGrid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            myRoomGrid.constraintCount = h;
        }

        List<RoomSquareUI> resizedRoom = new List<RoomSquareUI>();

        // x walks rows up to h and y walks columns up to w, matching posX as the row.
        for (int x = 0; x < h; x++) {
            for (int y = 0; y < w; y++) {
                RoomSquareUI tile = currRoom.Find(item => item.posX == x && item.posY == y);
                TileBase _tileStaticType = RoomDatabase.Instance.GetTileByType(TileType.Ground);
                TileBase _tileWave1Type = null;
                TileBase _tileRewardType = null;
                if (tile != null && !tile.locked) {
                    _tileStaticType = tile.myTileStatic;
                    _tileWave1Type = tile.myTileWave1;
                    _tileRewardType = tile.myTileReward;
                }

                GameObject newSquare = Instantiate(roomSquareUIPrefab.gameObject, myRoomGrid.transform);
                RoomSquareUI sq = newSquare.GetComponent<RoomSquareUI>();
                sq.myTileStatic = _tileStaticType;
                sq.myTileWave1 = _tileWave1Type;
                sq.myTileReward = _tileRewardType;
                sq.posX = x;
                sq.posY = y;
                sq.locked = false;
                sq.roomControllerUI = this;
                sq.UpdateState();
                resizedRoom.Add(sq);
            }
        }

        foreach(RoomSquareUI rm in currRoom) {
            Destroy(rm.gameObject);
        }
        currRoom.Clear();
        currRoom = resizedRoom;
        foreach(RoomSquareUI rs in currRoom) {
            // The new second ring is reset to ground with no wave or reward tile, and then the
            // outer ring becomes wall. Example: widening 10 to 12 copies old columns 2 to 7. Old
            // columns 8 and 9 were locked and come back as plain ground. Column 10 becomes ground
            // and column 11 becomes wall. Shrinking to 8 instead wipes whatever was in column 6.
            if (rs.posX == 1 || rs.posY == 1 || rs.posX == h - 2 || rs.posY == w - 2) {
                rs.myTileStatic = RoomDatabase.Instance.GetTileByType(TileType.Ground);
                rs.myTileWave1 = null;
                rs.myTileReward = null;
            }
            if (rs.posX == 0 || rs.posY == 0 || rs.posX == h - 1|| rs.posY == w - 1) {
                rs.myTileStatic = RoomDatabase.Instance.GetTileByType(TileType.Wall);
                rs.myTileWave1 = null;
                rs.myTileReward = null;
            }
            // Locking follows the new size: the two outer rings are locked and everything inside
            // is editable.
            if (rs.posX <= 1 || rs.posY <= 1 || rs.posX >= h - 2 || rs.posY >= w - 2) {
                rs.locked = true;
            } else {
                rs.locked = false;
            }
            rs.UpdateState();
        }

        currRoomSize = new Vector2Int(w, h);

        // Marked dirty because the resized grid is not saved yet, so NewRoomBtn will warn.
        roomDirty = true;
    }

    public void ShowDirtyAlert() {
        dirtyMessage.SetActive(true);
    }

    public void HideDirtyAlert() {
        // Dismissing the alert also clears the flag, so the next NewRoomBtn replaces the grid and
        // unsaved edits are lost.
        dirtyMessage.SetActive(false);
        roomDirty = false;
    }
}
