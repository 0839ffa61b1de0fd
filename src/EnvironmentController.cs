/*
 * Holds the current level's look and building pieces, reachable through a static Instance. Awake
 * keeps the first instance and destroys any later one's GameObject. Start tints the room light by
 * lap and replaces mapName with its localized text. The three getters let other code draw random
 * ground, wall and door prefabs from the lists filled in the inspector.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class EnvironmentController : MonoBehaviour {

    static EnvironmentController instance = null;
    public static EnvironmentController Instance {
        get {
            return instance;
        }
    }

    [Header("Map data")]
    public string mapName;

    [Header("Ambiance")]
    public Light roomLight;

    [Header("Triggers")]
    public GameObject roomTrigger;
    public GameObject endRoomTrigger;

    public List<GameObject> grounds = new List<GameObject>();
    public bool wallRandomRotate = true;
    public List<GameObject> walls = new List<GameObject>();
    public List<GameObject> doors = new List<GameObject>();
    public List<Color> lapColor = new List<Color>();

    [Header("Boss Room")]
    public Vector2Int bossRoomSize = new Vector2Int(10, 10);
    public List<GameObject> boss = new List<GameObject>();

    void Awake() {
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
        } else {
            instance = this;
        }
    }

    void Start() {
        // Lap 1 maps to color index 0. Any lap below 1 or above 3 falls back to index 0, so
        // lapColor needs at least three entries.
        int lapUse = GameController.Instance.persistenceController.saveData.lap - 1;

        if (lapUse < 0 || lapUse > 2) {
            lapUse = 0;
        }

        roomLight.color = lapColor[lapUse];
        mapName = SmartLocalization.LanguageManager.Instance.GetTextValue(mapName);
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so every index is reachable. An empty list
    /// makes the index 0 lookup throw, and the same holds for walls and doors.
    /// </summary>
    public GameObject GetRandomGround() {
        return grounds[Random.Range(0, grounds.Count)];
    }

    public GameObject GetRandomWall() {
        return walls[Random.Range(0, walls.Count)];
    }

    public GameObject GetRandomDoor() {
        return doors[Random.Range(0, doors.Count)];
    }
}
