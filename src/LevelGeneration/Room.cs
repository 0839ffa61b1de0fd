/*
 * Builds one level room as Unity objects from its SchematicRoom and runs the room's play cycle.
 * Init links the two, and it must run before GenerateRoom. GenerateRoom lays walls, floor tiles
 * and door triggers on a grid of blockSize steps, then computes the centroid. The entry trigger
 * seals the doors and spawns enemies, either from the predefined layout's symbols or at random.
 * Each enemy's report-back counts down until the room is cleared and its temporary walls are
 * removed. Exit triggers swap the level generator's current and next rooms, while ShowRoom and
 * HideRoom animate every recorded scenery piece and toggle the map icons.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LevelGeneration
{
    public class Room : MonoBehaviour
    {
        /// <summary>
        /// Signature of checkStatus, which ReportedBack sets to null once the room is cleared.
        /// </summary>
        public delegate bool CheckStatusDelegate();

        public EnvironmentType environmentType;
        /// <summary>
        /// Mean world position of the room's child transforms, set at the end of GenerateRoom. It
        /// is used for render-distance checks and as the spawn point for random enemies and the
        /// boss.
        /// </summary>
        public Vector3 centroid;

        /// <summary>
        /// Empty parents made by CreateElementParents: border walls go under the matching side and
        /// floor tiles under grounds.
        /// </summary>
        private GameObject northWall, southWall, westWall, eastWall, grounds;
        /// <summary>
        /// Walls that seal the room during a fight; ReportedBack destroys them once the enemy count
        /// reaches zero or below.
        /// </summary>
        private List<GameObject> toDestroy;
        /// <summary>
        /// Wall and floor pieces from GenerateRoom; ShowRoom and HideRoom animate exactly this
        /// list, not the sealing walls.
        /// </summary>
        private List<SceneryObjectController> scenery;
        /// <summary>
        /// Overwritten by each trigger creation, so it holds the component of the last trigger
        /// made.
        /// </summary>
        private RoomDoorTrigger roomDoorTrigger;

        public SchematicRoom scheme;

        public CheckStatusDelegate checkStatus;
        /// <summary>
        /// Live enemy count, set in GenerateElements and decremented by ReportedBack.
        /// </summary>
        public int enemies;
        /// <summary>
        /// showing turns true only after every piece finishes ShowRoom and false after HideRoom;
        /// cleared is set by ReportedBack.
        /// </summary>
        public bool cleared, showing;
        public int depth;

        [HideInInspector]
        public Image uiImage;
        /// <summary>
        /// Init allocates four empty slots; ShowUI skips null entries.
        /// </summary>
        public Image [] transitImages;

        /// <summary>
        /// Keeps ShowRoom and HideRoom from starting while a show countdown is still running.
        /// </summary>
        private bool updating;

        /// <summary>
        /// Creates the lists and parent objects that generation and trigger code dereference, and
        /// links scheme and room in both directions.
        /// </summary>
        public void Init(SchematicRoom scheme)
        {
            this.scheme = scheme;
            scheme.room = this;
            depth = scheme.depth;
            toDestroy = new List<GameObject>();
            scenery = new List<SceneryObjectController>();
            environmentType = scheme.environmentType;
            transitImages = new Image[4];
            CreateElementParents();
        }

        /// <summary>
        /// Walks the border in blockSize steps. Example: scheme at (0,0), width 10, height 6 gives
        /// x = 1,3,5,7,9 and y = 1,3. Row y 1 is south, y 3 (height minus 3) is north, x 1 is west
        /// and x 9 is east. Each border cell gets a wall, or, if its relative coordinate is in
        /// doorPositions, an exit trigger and possibly the entry trigger.
        /// </summary>
        public void GenerateRoom()
        {
            var minWidth = (int) scheme.position.x + 1;
            var minHeight = (int) scheme.position.y + 1;
            var maxWidth = (int) scheme.position.x + scheme.width - 1;
            var maxHeight = (int) scheme.position.y + scheme.height - 3;
            var topRotation = new Vector3(0, -90, 0);
            var botRotation = new Vector3(0, 90, 0);
            // Once set, later door cells skip the entry check, so at most one entry trigger is
            // made.
            var entryCreated = false;

            for (var x = minWidth; x <= maxWidth; x += SchematicRoom.blockSize)
            {
                for (var y = minHeight; y <= maxHeight; y += SchematicRoom.blockSize)
                {
                    if (y == minHeight)
                    {
                        // Door positions are room-relative: x minus the scheme's x, with y 0 on
                        // the south edge, the same form GetRandomPossibleDoorPosition produces.
                        var position = new Vector2(x - scheme.position.x, 0);
                        float nx = x;
                        float ny = y - 0.5f;

                        if (Contains(scheme.doorPositions, position))
                        {
                            // The entry trigger is offset north, toward the interior; the exit
                            // trigger goes 2 units south, beyond the wall line.
                            if(!entryCreated && scheme.entryPosition != null && V3EqualsV2(scheme.entryPosition.Value, position)) entryCreated = this.CreateEntryTrigger(nx, ny, .0f, 1.5f, Vector3.zero); 
                            this.CreateExitTrigger(nx, ny, 0, -2, Vector3.zero, CardinalType.South);
                        }
                        else
                        {
                            AddScenery(this.CreateWall(southWall.transform, nx, ny, Vector3.zero));
                        }
                    }
                    else if (y == maxHeight)
                    {
                        // North doors carry the full scheme height as y, although this row sits at
                        // height minus 3.
                        var position = new Vector2(x - scheme.position.x, scheme.height);
                        float nx = x;
                        float ny = y + 2.5f;

                        if (Contains(scheme.doorPositions, position))
                        {
                            if(!entryCreated && scheme.entryPosition != null && V3EqualsV2(scheme.entryPosition.Value, position)) entryCreated = this.CreateEntryTrigger(nx, ny,.0f, -1.5f, Vector3.zero);

                            this.CreateExitTrigger(nx, ny, 0, 2, Vector3.zero, CardinalType.North);
                        }
                        else
                        {
                            AddScenery(this.CreateWall(northWall.transform, nx, ny, new Vector3(0, 180, 0)));
                        }
                    }

                    // A corner cell passes both a row test above and a column test here, so it can
                    // receive two walls or triggers.
                    if (x == minWidth)
                    {
                        var position = new Vector2(0, y - scheme.position.y);
                        float nx = x - 0.5f;
                        float ny = y + 1;

                        if (Contains(scheme.doorPositions, position))
                        {
                            if (!entryCreated && scheme.entryPosition != null && V3EqualsV2(scheme.entryPosition.Value, position)) entryCreated = this.CreateEntryTrigger(nx, ny, 1.25f, 0, botRotation);
                            this.CreateExitTrigger(nx, ny, -2, 0, botRotation, CardinalType.West);
                        }
                        else
                        {
                            AddScenery(this.CreateWall(westWall.transform, nx, ny, botRotation));
                        }
                    }
                    else if (x == maxWidth)
                    {
                        var position = new Vector2(scheme.width, y - scheme.position.y);
                        float nx = x + 0.5f;
                        float ny = y + 1;

                        if (Contains(scheme.doorPositions, position))
                        {
                            if (!entryCreated && scheme.entryPosition != null && V3EqualsV2(scheme.entryPosition.Value, position)) entryCreated = this.CreateEntryTrigger(nx, ny, -1.5f, 0, topRotation);
                            this.CreateExitTrigger(nx, ny, 2, 0, topRotation, CardinalType.East);
                        }
                        else
                        {
                            AddScenery(this.CreateWall(eastWall.transform, nx, ny, topRotation));
                        }
                    }

                    // Floor tiles sit one unit right of and above each grid point, skipping the
                    // last column; with width 10 at the origin, x 1 to 7 give tiles at x 2 to 8.
                    if (x != maxWidth)
                    {
                        AddScenery(this.CreateGround(x + 1, y + 1));
                    }
                }
            }

            // Gap entries add floor tiles at their own x and y, without the grid offset.
            scheme.gaps.ForEach(e =>
                { 
                    AddScenery(this.CreateGround(e.x, e.y));
                });
    
            // Runs after every child exists, so walls, floor and triggers all enter the mean.
            CalculateCentroid();
        }

        /// <summary>
        /// The counter is shared by all callbacks, so showing is set and updating cleared only when
        /// the last piece reports. The map icons turn on right away.
        /// </summary>
        public void ShowRoom(float delay, float min_time)
        {
            if (!showing && !updating)
            {
                updating = true;
                var objects = scenery.Count;
                scenery.ForEach(soc =>
                {
                    soc.ShowObject(delay , min_time ,() =>
                    {
                        objects--;
                        if (objects == 0)
                        {
                            showing = true;
                            updating = false;
                        }
                    });
                });
                ShowUI();
            }
        }
        
        /// <summary>
        /// Hide calls its callback synchronously, so for a non-empty list the flags are reset
        /// before this method returns.
        /// </summary>
        public void HideRoom()
        {
            if (showing && !updating)
            {
                updating = true;
                var objects = scenery.Count;
                scenery.ForEach(soc =>
                {
                    soc.Hide(() =>
                    {
                        objects--;
                        if (objects == 0)
                        {
                            showing = false;
                            updating = false;
                        }
                    });
                });
                ShowUI(false);
            }
        }

        /// <summary>
        /// Nothing changes if uiImage was never assigned.
        /// </summary>
        private void ShowUI(bool show = true)
        {
            if (null != uiImage)
            {
                uiImage.gameObject.SetActive(show);
                foreach (Image image in transitImages) if (null != image) image.gameObject.SetActive(show);
            }
        }
        private void AddScenery(SceneryObjectController soc)
        {
            if(null != soc) scenery.Add(soc);
        }

        /// <summary>
        /// Exit door trigger. Fired on the current room, it swaps current and next, hides rooms
        /// farther than roomRenderDistance from the new current, shows other cleared rooms in
        /// range, scrolls the map toward cardinal and updates icons. Fired on another room while
        /// the current one is cleared, it reveals this room and queues it as next.
        /// </summary>
        private void CreateExitTrigger(float x, float y, float offx, float offy,  Vector3 rotation, CardinalType cardinal)
        {
            var trigger = Instantiate(SceneryDatabase.Instance.roomDoorTrigger);
            if(null != trigger)
            {
                trigger.transform.SetParent(transform);
                trigger.transform.position = new Vector3(x + offx, transform.position.y, y + offy);
                trigger.transform.Rotate(rotation);
                roomDoorTrigger = trigger.GetComponent<RoomDoorTrigger>();
                if(null != roomDoorTrigger)
                {
                    roomDoorTrigger.onFire += () =>
                    {
                        if (this == GameController.Instance.levelGenerator.current)
                        {
                            GameController.Instance.levelGenerator.current = GameController.Instance.levelGenerator.next;
                            GameController.Instance.levelGenerator.next = this;
                            GameController.Instance.levelGenerator.rooms.ForEach(room =>
                            {
                                if (Vector3.Distance(room.centroid,
                                        GameController.Instance.levelGenerator.current.centroid) >
                                    GameController.Instance.levelGenerator.roomRenderDistance)
                                {
                                    room.HideRoom();
                                }
                                else
                                {
                                    if (room != this && room.cleared)
                                    {
                                        room.ShowRoom(0, 0.1f);
                                    }
                                }
                            });

                            GameController.Instance.hudManager.uiMap.MoveMap(cardinal);
                            // The room being left gets the final or normal room sprite, and the
                            // new current gets the current-room sprite.
                            uiImage.sprite = scheme.roomType == RoomType.Final ?
                                GameController.Instance.hudManager.uiMap.finalSprite :
                                GameController.Instance.hudManager.uiMap.roomSprite;

                            GameController.Instance.levelGenerator.current.uiImage.sprite = 
                                GameController.Instance.hudManager.uiMap.currentSprite;
                        }
                        else  if (GameController.Instance.levelGenerator.current.cleared)
                        {
                            this.ShowRoom(0, 0.1f);
                            GameController.Instance.levelGenerator.next = this;
                        }
                    };
                }
            }
        }
        
        /// <summary>
        /// Returns true when Instantiate gave an object. When it fires, it adds an instant wall
        /// across the entry (parented under eastWall, so x and y are offset by that parent), seals
        /// every door through CloseGaps, spawns enemies or the boss, then destroys the trigger
        /// object.
        /// </summary>
        private bool CreateEntryTrigger(float x, float y, float offx, float offy, Vector3 rotation)
        {
            var trigger = Instantiate(SceneryDatabase.Instance.roomDoorTrigger);
            var created = false;
            if(null != trigger)
            {
                created = true;
                trigger.transform.SetParent(transform);
                trigger.transform.position = new Vector3(x + offx, transform.position.y, y + offy);
                trigger.transform.Rotate(rotation);
                roomDoorTrigger = trigger.GetComponent<RoomDoorTrigger>();
                if(null != roomDoorTrigger)
                {
                    roomDoorTrigger.onFire += () =>
                    {
                        var soc = CreateWall(eastWall.transform, x, y, rotation ,true);
                        if(null != soc) toDestroy.Add(soc.gameObject);
                        CloseGaps();
                        // The branch checks the level generator's current room type, not this
                        // room's.
                        if (GameController.Instance.levelGenerator.current.scheme.roomType == RoomType.Final)
                        {
                            GenerateFinalRoomElements();
                        }
                        else
                        {
                            GenerateElements();
                        }
                        Destroy(trigger);
                    };
                }
            }
            return created;
        }
        
        /// <summary>
        /// With a layout, each row of pdr.lines steps z and each character steps x by blockSize
        /// from the scheme corner. 'X' and space stay empty, and other characters spawn the prefab
        /// SymbolsController maps them to. Example: scheme at (10,20), character at row 1, column 3
        /// spawns at (16, player y, 22).
        /// </summary>
        private void GenerateElements()
        {
            if (scheme.pdr != null)
            {
                enemies = 0;
                var minWidth = (int)scheme.position.x;
                var minHeight = (int)scheme.position.y;

                var j = 0;
                var jj = 0;

                foreach (var row in scheme.pdr.lines)
                {
                    j = 0;
                    foreach (var column in row)
                    {
                        if (column != 'X' && column != ' ')
                        {
                            var enemy = GameController.Instance.levelGenerator.symbolsController.Get(column);
                            if (null != enemy)
                            {
                                enemy = Instantiate(enemy, transform);
                                enemy.transform.position = new Vector3(j * SchematicRoom.blockSize + minWidth,
                                    GameController.Instance.player.transform.position.y,
                                    jj * SchematicRoom.blockSize + minHeight);
                                var ec = enemy.GetComponent<EnemyCharacter>();
                                if (null != ec)
                                {
                                    ec.reportBack = ReportedBack;
                                    enemies++;
                                }
                                else
                                {
                                    // Objects without EnemyCharacter are not counted and are
                                    // lowered one unit.
                                    enemy.transform.position += Vector3.down;
                                }
                            }
                        }

                        j++;
                    }

                    jj++;
                }

                // A layout without enemies clears at once: ReportedBack takes the count to -1,
                // which passes its check.
                if (enemies == 0)
                {
                    ReportedBack();
                }
            }
            else
            {
                // The integer overload excludes the upper bound, giving 1 to 4 enemies.
                enemies = UnityEngine.Random.Range(1, 5);

                for (int x = 0; x < enemies; x++)
                {
                    GameObject enemy = Instantiate(
                        GameController.Instance.levelGenerator.enemies[
                            UnityEngine.Random.Range(0, GameController.Instance.levelGenerator.enemies.Count)]
                        , transform);
                    enemy.transform.position = new Vector3(this.centroid.x, 1 + transform.position.y, this.centroid.z);
                    var ec = enemy.GetComponent<EnemyCharacter>();
                    ec.reportBack = ReportedBack;
                }
            }
        }

        /// <summary>
        /// Spawns the boss at the centroid. enemies is left unchanged here, so clearing waits for
        /// ReportedBack to bring it to zero or below.
        /// </summary>
        private void GenerateFinalRoomElements()
        {
            var enemy = Instantiate(GameController.Instance.levelGenerator.boss, transform);
            enemy.transform.position = new Vector3(this.centroid.x, 1 + enemy.transform.position.y, this.centroid.z);
            var ec = enemy.GetComponent<EnemyCharacter>();
            ec.reportBack = ReportedBack;
        }
        
        /// <summary>
        /// Called by each defeated enemy. At zero or below, the sealing walls are destroyed after
        /// 0.2 seconds and the room is marked cleared. If the current room is the final one, the
        /// player is also frozen and the completion menu opens.
        /// </summary>
        private void ReportedBack()
        {
            enemies--;
            if (enemies <= 0)
            {
                toDestroy.ForEach(obj => Destroy(obj, 0.2f));
                toDestroy.Clear();
                cleared = true;
                checkStatus = null;

                if (GameController.Instance.levelGenerator.current.scheme.roomType == RoomType.Final)
                {
                    GameController.Instance.player.states.canActions = false;
                    GameController.Instance.player.states.canMove = false;
                    GameController.Instance.hudManager.gameCompletedMenu.StartGameCompletedMenu();
                }
            }
        }

        /// <summary>
        /// Places an instant wall at each door, reading the side from the door's z. West and east
        /// walls turn 90 degrees and shift half a unit outward and one unit up, while north and
        /// south ones shift half a unit outward. They show immediately and are queued for removal
        /// on clear.
        /// </summary>
        private void CloseGaps()
        {
            scheme.doorPositions.ForEach(door =>
            {
                var cardinal = (CardinalType) (int) door.z;
                var addX = .0f;
                var addY = .0f;
                Vector3 rotation = Vector3.zero;

                switch (cardinal)
                {
                    case CardinalType.West:
                        rotation = new Vector3(0, 90, 0);
                        addY = 1;
                        addX = -.5f;
                        break;
                    case CardinalType.East:
                        rotation = new Vector3(0, -90, 0);
                        addY = 1;
                        addX = .5f;
                        break;
                    case CardinalType.North:
                        addY = .5f;
                        break;
                    case CardinalType.South:
                        addY = -.5f;
                        break;
                }
                var soc = CreateWall(transform, door.x + addX, door.y + addY, rotation, true);
                if (null != soc)
                {
                    soc.ShowObject(0, 0.1f, null);
                    this.toDestroy.Add(soc.gameObject);
                }
            });
        }
        
        /// <summary>
        /// Only x and y are compared, so the cardinal stored in a door's z does not affect the
        /// match.
        /// </summary>
        private bool Contains(List<Vector3> list, Vector2 vector)
        {
            return list.Exists(item => Math.Abs(item.x - vector.x) < Mathf.Epsilon && Math.Abs(item.y - vector.y) < Mathf.Epsilon);
        }
        
        private bool V3EqualsV2(Vector3 v3, Vector2 v2) 
        {
            return Math.Abs(v3.x - v2.x) < Mathf.Epsilon && Math.Abs(v3.y - v2.y) < Mathf.Epsilon;
        }
        
        /// <summary>
        /// Offsets x and y by place's position; instant makes the later reveal skip delays and
        /// tweening. Returns null when the prefab has no SceneryObjectController, which AddScenery
        /// ignores.
        /// </summary>
        private SceneryObjectController CreateWall(Transform place, float x, float y,Vector3 rotation, bool instant = false)
        {
            var wall = Instantiate(SceneryDatabase.Instance.GetRandomWall(this.environmentType), place);
            SceneryObjectController soc = null;
            if (null != wall)
            {
                wall.transform.position = new Vector3(x + place.position.x, place.position.y, y + place.position.z);
                wall.transform.Rotate(rotation);
                soc = wall.GetComponent<SceneryObjectController>();
                if (null != soc)
                {
                    soc.instant = instant;
                }
            }

            return soc;
        }

        /// <summary>
        /// x and y are world coordinates at the room's height.
        /// </summary>
        private SceneryObjectController CreateGround(float x, float y)
        {
            var ground = Instantiate(SceneryDatabase.Instance.GetRandomGround(this.environmentType), this.grounds.transform);
            ground.transform.position = new Vector3(x, transform.position.y, y);
            return ground.GetComponent<SceneryObjectController>();
        }

        /// <summary>
        /// Init calls this, so GenerateRoom can rely on all five parents.
        /// </summary>
        private void CreateElementParents()
        {
            northWall = new GameObject();
            northWall.name = "North Wall";
            northWall.transform.SetParent(this.transform);
            southWall = new GameObject();
            southWall.name = "South Wall";
            southWall.transform.SetParent(this.transform);
            westWall = new GameObject();
            westWall.name = "West Wall";
            westWall.transform.SetParent(this.transform);
            eastWall = new GameObject();
            eastWall.name = "East Wall";
            eastWall.transform.SetParent(this.transform);
            grounds = new GameObject();
            grounds.name = "Grounds";
            grounds.transform.SetParent(this.transform);
        }

        /// <summary>
        /// GetComponentsInChildren includes the room's own transform and the empty parents, so they
        /// also pull the mean. points.Length is never zero because the room itself counts.
        /// </summary>
        private void CalculateCentroid()
        {
            centroid = Vector3.zero;
            
            var points = this.GetComponentsInChildren<Transform>();
            
            foreach (var p in points)
            {
                centroid += p.transform.position;
            }
            
            centroid /= points.Length;
        }
    }
}
