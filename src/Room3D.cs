/*
 * Builds one room's 3D scene from a RoomData grid and runs its encounter. GenerateRoom lays floor,
 * border walls and door openings under a Content holder and door triggers under a Triggers holder.
 * It then adds the static tiles and computes the centroid that later spawns use. Firing the entry
 * trigger reveals the room and spawns enemies through GenerateElements; if any exist, CloseGaps
 * seals every door. Each enemy's report-back lowers the shared enemies counter until ReportedBack
 * unseals the doors, marks the room cleared and spawns rewards. Init must run before GenerateRoom,
 * and GenerateRoom before GenerateElements, since the later steps read roomData, rotations,
 * contentGO and centroid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class Room3D : MonoBehaviour
{
    public string roomId;
    public List<GameObject> uiElements = new List<GameObject>();
    /// <summary>
    /// Door blockers spawned by CloseGaps; they are destroyed 0.2 seconds after the room is
    /// cleared, and the list is then emptied.
    /// </summary>
    private List<GameObject> toDestroy = new List<GameObject>();
    /// <summary>
    /// Mean world position of the generated tiles and triggers, set at the end of GenerateRoom;
    /// bosses and the end trigger spawn at its x and z.
    /// </summary>
    public Vector3 centroid;
    /// <summary>
    /// Exit triggers let another room become current only after the current room has this set.
    /// </summary>
    public bool cleared;
    /// <summary>
    /// Live enemy count: reset and rebuilt by GenerateElements, raised by AddEnemy and lowered by
    /// ReportedBack.
    /// </summary>
    public int enemies;
    public RoomData roomData;

    /// <summary>
    /// Quarter-turn yaw choices, drawn with Random.Range(0, 4), whose upper bound is exclusive.
    /// </summary>
    private List<float> rotations;

    private GameObject contentGO;
    private GameObject triggerGO;

    /// <summary>
    /// Links the component and its data both ways and empties any leftover door blockers; call it
    /// before GenerateRoom.
    /// </summary>
    public void Init(RoomData _roomData)
    {
        roomId = this.name;
        roomData = _roomData;
        toDestroy.Clear();

        roomData.room3D = this;
    }

    public void GenerateRoom()
    {
        // Cells run from position+1 to position+width inclusive, so a width of 5 at position x 0
        // gives x = 1..5. Each tile is placed at x - 0.5, which puts the cell centers at 0.5..4.5.
        int startX = (int)roomData.position.x + 1;
        int startY = (int)roomData.position.y + 1;
        int endX = (int)roomData.position.x + roomData.width;
        int endY = (int)roomData.position.y + roomData.height;

        rotations = new List<float>();
        rotations.Add(0);
        rotations.Add(90);
        rotations.Add(180);
        rotations.Add(270);

        // Only the first door matching entryPosition gets an entry trigger; this flag stops later
        // matches.
        bool entryCreated = false;

        // Tiles and triggers go under two holder children, which CalculateCentroid skips as direct
        // children of the room.
        contentGO = new GameObject();
        contentGO.name = "Content";
        contentGO.transform.SetParent(this.transform);

        triggerGO = new GameObject();
        triggerGO.name = "Triggers";
        triggerGO.transform.SetParent(this.transform);

        GameObject g;

        //ground floor
        for (int x = startX; x <= endX; x++)
        {
            // Border cells become walls unless their room-relative coordinate is listed in
            // doorPositions. Corner cells take the lower or upper branch because those are checked
            // first.
            for (int y = startY; y <= endY; y++)
            {
                //lower side
                if (y == startY)
                {
                    // Door positions are room-relative with the lower edge at y 0. Here x -
                    // position.x runs 1..width, which covers the 2..width-3 range
                    // GetRandomPossibleDoorPosition draws from.
                    Vector2 dVector = new Vector2(x - roomData.position.x, 0);
                    if (Contains(roomData.doorPositions, dVector))
                    {
                        if (!entryCreated)
                        {
                            // The entry trigger sits one cell inward (offset 0,1 on this side) so
                            // it fires once the player is inside, while the exit trigger sits on
                            // the door cell itself.
                            if (roomData.entryPosition != null && V3EqualsV2(roomData.entryPosition.Value, dVector))
                                entryCreated = CreateEntryTrigger(x, y, 0, 1);
                        }

                        // Every door gets an exit trigger tagged with its side, and its cell gets
                        // ground instead of wall.
                        CreateExitTrigger(x, y, 0, 0, CardinalType.South);
                        //Open
                        g = Instantiate(EnvironmentController.Instance.GetRandomGround(), contentGO.transform);
                        g.transform.position = new Vector3(x - 0.5f, this.transform.position.y, y - 0.5f);
                    }
                    else
                    {
                        g = Instantiate(EnvironmentController.Instance.GetRandomWall(), contentGO.transform);
                        g.transform.position = new Vector3(x - 0.5f, this.transform.position.y, y - 0.5f);
                        if (EnvironmentController.Instance.wallRandomRotate)
                        {
                            g.transform.rotation = Quaternion.Euler(g.transform.rotation.eulerAngles.x,
                                rotations[UnityEngine.Random.Range(0, rotations.Count)], g.transform.rotation.eulerAngles.z);
                        }
                    }
                }
                else if (y == endY)
                {
                    // The upper edge is stored at y = height, and its entry trigger is offset one
                    // cell down.
                    Vector2 dVector = new Vector2(x - roomData.position.x, roomData.height);
                    if (Contains(roomData.doorPositions, dVector))
                    {
                        if (!entryCreated)
                        {
                            if (roomData.entryPosition != null && V3EqualsV2(roomData.entryPosition.Value, dVector))
                                entryCreated = CreateEntryTrigger(x, y, 0, -1);
                        }

                        CreateExitTrigger(x, y, 0, 0, CardinalType.North);
                        //Open
                        g = Instantiate(EnvironmentController.Instance.GetRandomGround(), contentGO.transform);
                        g.transform.position = new Vector3(x - 0.5f, this.transform.position.y, y - 0.5f);
                    }
                    else
                    {
                        //wall
                        g = Instantiate(EnvironmentController.Instance.GetRandomWall(), contentGO.transform);
                        g.transform.position = new Vector3(x - 0.5f, this.transform.position.y, y - 0.5f);
                        if (EnvironmentController.Instance.wallRandomRotate)
                        {
                            g.transform.rotation = Quaternion.Euler(g.transform.rotation.eulerAngles.x,
                                rotations[UnityEngine.Random.Range(0, rotations.Count)], g.transform.rotation.eulerAngles.z);
                        }
                    }
                }
                else if (x == startX)
                {
                    // West doors are stored at x 0 and east doors at x = width, with y measured
                    // from position.y.
                    Vector2 dVector = new Vector2(0, y - roomData.position.y);
                    if (Contains(roomData.doorPositions, dVector))
                    {
                        if (!entryCreated)
                        {
                            if (roomData.entryPosition != null && V3EqualsV2(roomData.entryPosition.Value, dVector))
                                entryCreated = CreateEntryTrigger(x, y, 1, 0);
                        }

                        CreateExitTrigger(x, y, 0, 0, CardinalType.West);
                        //Open
                        g = Instantiate(EnvironmentController.Instance.GetRandomGround(), contentGO.transform);
                        g.transform.position = new Vector3(x - 0.5f, this.transform.position.y, y - 0.5f);
                    }
                    else
                    {
                        g = Instantiate(EnvironmentController.Instance.GetRandomWall(), contentGO.transform);
                        g.transform.position = new Vector3(x - 0.5f, this.transform.position.y, y - 0.5f);
                        if (EnvironmentController.Instance.wallRandomRotate)
                        {
                            g.transform.rotation = Quaternion.Euler(g.transform.rotation.eulerAngles.x,
                                rotations[UnityEngine.Random.Range(0, rotations.Count)], g.transform.rotation.eulerAngles.z);
                        }
                    }
                }
                else if (x == endX)
                {
                    Vector2 dVector = new Vector2(roomData.width, y - roomData.position.y);
                    if (Contains(roomData.doorPositions, dVector))
                    {
                        if (!entryCreated)
                        {
                            if (roomData.entryPosition != null && V3EqualsV2(roomData.entryPosition.Value, dVector))
                                entryCreated = CreateEntryTrigger(x, y, -1, 0);
                        }

                        CreateExitTrigger(x, y, 0, 0, CardinalType.East);
                        //Open
                        g = Instantiate(EnvironmentController.Instance.GetRandomGround(), contentGO.transform);
                        g.transform.position = new Vector3(x - 0.5f, this.transform.position.y, y - 0.5f);
                    }
                    else
                    {
                        g = Instantiate(EnvironmentController.Instance.GetRandomWall(), contentGO.transform);
                        g.transform.position = new Vector3(x - 0.5f, this.transform.position.y, y - 0.5f);
                        if (EnvironmentController.Instance.wallRandomRotate)
                        {
                            g.transform.rotation = Quaternion.Euler(g.transform.rotation.eulerAngles.x,
                                rotations[UnityEngine.Random.Range(0, rotations.Count)], g.transform.rotation.eulerAngles.z);
                        }
                    }
                }
                else
                {
                    g = Instantiate(EnvironmentController.Instance.GetRandomGround(), contentGO.transform);
                    g.transform.position = new Vector3(x - 0.5f, this.transform.position.y, y - 0.5f);
                }
            }
        }

        // Layout tiles use a rotated mapping: posY counts back along world x from the east edge,
        // and posX counts forward along z. With position 0,0 and width 5, a tile at posX 0, posY 0
        // lands at (4.5, y, 0.5).
        startX = (int)roomData.position.x + roomData.width;
        startY = (int)roomData.position.y + 1;
        //static
        foreach (TileData t in roomData.staticTiles)
        {
            // Wall tiles are swapped for a random wall prefab; other tiles use their own prefab.
            if (t.myTile.type == TileType.Wall)
            {
                g = Instantiate(EnvironmentController.Instance.GetRandomWall(), contentGO.transform);
            }
            else
            {
                g = Instantiate(t.myTile.prefab, contentGO.transform);
            }

            g.transform.position = new Vector3(startX - t.posY - 0.5f, this.transform.position.y, startY + t.posX - 0.5f);
        }

        // Runs last so every tile and trigger is counted.
        CalculateCentroid();
    }

    public void ShowRoom()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Compares only x and y, so the side stored in z is ignored; the Mathf.Epsilon tolerance
    /// amounts to an exact match for whole-number cells.
    /// </summary>
    private bool Contains(List<Vector3> list, Vector2 vector)
    {
        return list.Exists(item => Math.Abs(item.x - vector.x) < Mathf.Epsilon && Math.Abs(item.y - vector.y) < Mathf.Epsilon);
    }

    private void CalculateCentroid()
    {
        centroid = Vector3.zero;

        //the room and its Content and Triggers holders are left out
        Transform[] ts = this.GetComponentsInChildren<Transform>();
        for (int i = 0; i < ts.Length; i++)
        {
            if (ts[i] != transform && ts[i].parent != transform)
                centroid += ts[i].position;
        }
        // The divisor removes the room and its two holders from the count. For 25 tiles and two
        // triggers with no nested children, ts.Length is 30 and the sum is divided by 27.
        centroid /= ts.Length - 3;
    }

    /// <summary>
    /// Same x/y tolerance check as Contains, used against entryPosition.
    /// </summary>
    private bool V3EqualsV2(Vector3 v3, Vector2 v2)
    {
        return Math.Abs(v3.x - v2.x) < Mathf.Epsilon && Math.Abs(v3.y - v2.y) < Mathf.Epsilon;
    }

    /// <summary>
    /// Returns true when a trigger object was instantiated, which is what stops further entry
    /// triggers; the callback is attached only if the object carries a RoomDoorTrigger.
    /// </summary>
    private bool CreateEntryTrigger(float x, float y, float offx, float offy)
    {
        GameObject entryGO = Instantiate(EnvironmentController.Instance.roomTrigger);
        bool created = false;
        if (null != entryGO)
        {
            created = true;
            entryGO.transform.SetParent(triggerGO.transform);

            entryGO.transform.position = new Vector3(x - 0.5f + offx, this.transform.position.y, y - 0.5f + offy);

            //set trigger callback for this room;
            RoomDoorTrigger t = entryGO.GetComponent<RoomDoorTrigger>();
            if (null != t)
            {
                // One-shot room start: the room and its UI are shown, enemies are spawned, and the
                // trigger destroys itself so it cannot fire again.
                t.onFire += delegate () {
                    this.ShowRoom();

                    foreach (GameObject uiGo in uiElements)
                        uiGo.SetActive(true);

                    // Must run before the enemies check below, since it resets and recounts
                    // enemies.
                    GenerateElements();

                    Destroy(entryGO);

                    GameController.Instance.hudManager.mapInfoHud.UpdateRoomStat(enemies, roomData.hardLevel);
                    GameController.Instance.hudManager.mapInfoHud.ShowRoomStat();

                    // A room with no enemies, such as a final room off lap 3, clears at once
                    // without sealing doors. Otherwise CloseGaps seals every door until
                    // ReportedBack brings the count to zero.
                    if (enemies == 0)
                    {
                        toDestroy.ForEach(delegate (GameObject obj) {
                            Destroy(obj, 0.2f);
                        });
                        toDestroy.Clear();
                        cleared = true;
                    }
                    else
                    {
                        CloseGaps();
                    }
                };
            }
        }
        return created;
    }

    /// <summary>
    /// Exit triggers are placed on every door. They hand the current-room role to this room only
    /// once the room being left is cleared; firing while this room is already current leaves it
    /// unchanged.
    /// </summary>
    private void CreateExitTrigger(float x, float y, float offx, float offy, CardinalType cardinal)
    {
        GameObject exitGO = Instantiate(EnvironmentController.Instance.roomTrigger);
        if (null != exitGO)
        {
            exitGO.transform.SetParent(triggerGO.transform);

            exitGO.transform.position = new Vector3(x - 0.5f + offx, this.transform.position.y, y - 0.5f + offy);

            //set trigger callback for this room;
            RoomDoorTrigger t = exitGO.GetComponent<RoomDoorTrigger>();
            if (null != t)
            {
                t.cardinal = cardinal;
                t.onFire += delegate () {
                    //if current room == this room, do nothing
                    //if not, reset current position
                    if (this == GameController.Instance.mapGenerator.current)
                    {
                        GameController.Instance.mapGenerator.current = this;
                    }
                    else if (GameController.Instance.mapGenerator.current.cleared)
                    {
                        GameController.Instance.mapGenerator.current = this;
                    }
                };
            }
        }
    }

    /// <summary>
    /// Spawns a door blocker on every door cell and records it in toDestroy. The offsets move west
    /// and south doors, stored at coordinate 0, onto the first cell. A west door at (0, 2) lands at
    /// transform x + 0.5, the cell the startX ground tile uses when the transform sits at
    /// roomData.position.
    /// </summary>
    private void CloseGaps()
    {
        roomData.doorPositions.ForEach(delegate (Vector3 door) {
            // The side is read back from z, where GetRandomPossibleDoorPosition stores it.
            CardinalType card = (CardinalType)(int)door.z;
            float offx = 0f;
            float offy = 0f;

            switch (card)
            {
                case CardinalType.West:
                    offx = 1;
                    break;
                case CardinalType.East:
                    break;
                case CardinalType.North:
                    break;
                case CardinalType.South:
                    offy = 1;
                    break;
                default:
                    break;
            }
            GameObject g = Instantiate(EnvironmentController.Instance.GetRandomDoor(), contentGO.transform);
            g.transform.position = new Vector3(this.transform.position.x + door.x + offx - 0.5f, this.transform.position.y,
                this.transform.position.z + door.y + offy - 0.5f);
            toDestroy.Add(g);
        });
    }

    /// <summary>
    /// Spawns the room's encounter and recounts enemies from zero, wiring each enemy's reportBack
    /// to ReportedBack. Wave and boss prefabs must carry an EnemyCharacter, since the GetComponent
    /// result is used directly.
    /// </summary>
    public void GenerateElements()
    {
        enemies = 0;

        GameObject g;

        if (roomData.roomType == RoomType.Final)
        {
            // Only on lap 3 does the final room spawn bosses. On other laps it spawns the end
            // trigger one unit below the player's height and no enemies.
            if (GameController.Instance.persistenceController.saveData.lap == 3)
            {
                //boss
                foreach (GameObject gb in EnvironmentController.Instance.boss)
                {
                    g = Instantiate(gb, contentGO.transform);
                    // Bosses stand at the centroid's x and z at the player's height, so
                    // GenerateRoom must have run.
                    g.transform.position = new Vector3(centroid.x, GameController.Instance.player.transform.position.y, centroid.z);
                    EnemyCharacter ec = g.GetComponent<EnemyCharacter>();
                    ec.reportBack = new EnemyCharacter.ReportBackDelegate(ReportedBack);
                    enemies++;
                }
            }
            else
            {
                //end game trigger
                g = Instantiate(EnvironmentController.Instance.endRoomTrigger, contentGO.transform);
                g.transform.position = new Vector3(centroid.x, GameController.Instance.player.transform.position.y - 1f, centroid.z);
            }
        }
        else
        {
            //populate
            int startX = (int)roomData.position.x + roomData.width;
            // Same rotated tile mapping as the static tiles in GenerateRoom; each enemy gets a
            // random quarter-turn yaw.
            int startY = (int)roomData.position.y + 1;
            foreach (TileData t in roomData.waveTiles)
            {
                g = Instantiate(t.myTile.prefab, contentGO.transform);
                g.transform.position = new Vector3(startX - t.posY - 0.5f, GameController.Instance.player.transform.position.y, startY + t.posX - 0.5f);
                g.transform.rotation = Quaternion.Euler(g.transform.rotation.eulerAngles.x,
                                rotations[UnityEngine.Random.Range(0, rotations.Count)], g.transform.rotation.eulerAngles.z);
                EnemyCharacter ec = g.GetComponent<EnemyCharacter>();
                ec.reportBack = new EnemyCharacter.ReportBackDelegate(ReportedBack);
                enemies++;
            }
        }
    }

    /// <summary>
    /// Registers another enemy with the room's counter and HUD, so clearing waits for it too.
    /// </summary>
    public void AddEnemy(EnemyCharacter newEnemy)
    {
        newEnemy.reportBack = new EnemyCharacter.ReportBackDelegate(ReportedBack);
        enemies++;
        GameController.Instance.hudManager.mapInfoHud.UpdateRoomStat(enemies, roomData.hardLevel);
    }

    /// <summary>
    /// Called once per enemy report. When the count reaches zero or below, door blockers go after
    /// 0.2 seconds and the room is marked cleared. Reward tiles then spawn one unit below player
    /// height using the static-tile mapping, and a final room freezes the player and opens the
    /// completion menu.
    /// </summary>
    private void ReportedBack()
    {
        enemies--;
        GameController.Instance.hudManager.mapInfoHud.UpdateRoomStat(enemies, roomData.hardLevel);
        if (enemies <= 0)
        {
            //call effect
            toDestroy.ForEach(delegate (GameObject obj) {
                Destroy(obj, 0.2f);
            });
            toDestroy.Clear();

            cleared = true;

            //instantiate reward Tiles
            GameController.Instance.hudManager.mapInfoHud.HideRoomStat();
            // The completed title shows only for rooms that had a wave.
            if (roomData.waveTiles.Count > 0) {
                GameController.Instance.hudManager.mapInfoHud.SetRoomCompletedTitle();
            }

            int startX = (int)roomData.position.x + roomData.width;
            int startY = (int)roomData.position.y + 1;
            GameObject g;
            foreach(TileData t in roomData.rewardTiles)
            {
                g = Instantiate(t.myTile.prefab, contentGO.transform);
                g.transform.position = new Vector3(startX - t.posY - 0.5f, GameController.Instance.player.transform.position.y - 1f,
                    startY + t.posX - 0.5f);
            }

            //if it's final
            if (roomData.roomType == RoomType.Final)
            {
                //game completed!
                //disable player movement, attack, and autotarget
                GameController.Instance.player.states.canActions = false;
                GameController.Instance.player.states.canMove = false;
                //spawn menu
                GameController.Instance.hudManager.gameCompletedMenu.StartGameCompletedMenu();
            }
        }
    }
}
