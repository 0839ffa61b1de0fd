/*
 * Serves wall and ground prefabs by id, by environment type, or at random, reading each prefab's
 * SceneryObjectController. Lists filtered by environment are built on first request and cached per
 * type, so the random pickers reuse them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneryDatabase : MonoBehaviour
{
    public List<GameObject> walls;
    public List<GameObject> grounds;

    public GameObject roomDoorTrigger;

    /// <summary>
    /// Per-type cache of filtered prefabs; as nothing clears it, prefabs added to the lists after a
    /// type's first query are not picked up.
    /// </summary>
    private Dictionary<EnvironmentType, List<GameObject>> wallTypes = new Dictionary<EnvironmentType, List<GameObject>>();
    private Dictionary<EnvironmentType, List<GameObject>> groundTypes = new Dictionary<EnvironmentType, List<GameObject>>();

    static SceneryDatabase instance = null;
    public static SceneryDatabase Instance { get { return instance; } }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
    }

    public GameObject GetWallFromId(int id)
    {
        GameObject item = walls.Find(delegate (GameObject wall)
        {
            // Each prefab must carry a SceneryObjectController, or GetComponent returns null and
            // reading its id throws.
            return wall.GetComponent<LevelGeneration.SceneryObjectController>().id == id;
        });

        return item;
    }

    public List<GameObject> GetWallsFromLevelType(EnvironmentType type)
    {
        List<GameObject> items = null;

        if (wallTypes.TryGetValue(type, out items))
        {
            return items;
        }

        items = walls.FindAll(delegate (GameObject wall)
        {
            return wall.GetComponent<LevelGeneration.SceneryObjectController>().environmentType.Equals(type);
        });

        // The cached list is the same object handed to callers, so a caller that edits it changes
        // later results for this type.
        wallTypes.Add(type, items);

        return items;
    }

    public GameObject GetGroundFromId(int id)
    {
        GameObject item = grounds.Find(delegate (GameObject ground)
        {
            return ground.GetComponent<LevelGeneration.SceneryObjectController>().id == id;
        });

        return item;
    }


    public List<GameObject> GetGroundsFromLevelType(EnvironmentType type)
    {
        List<GameObject> items = null;

        if (groundTypes.TryGetValue(type, out items))
        {
            return items;
        }

        items = grounds.FindAll(delegate (GameObject ground)
        {
            return ground.GetComponent<LevelGeneration.SceneryObjectController>().environmentType.Equals(type);
        });

        groundTypes.Add(type, items);

        return items;
    }

    public GameObject GetRandomWall(EnvironmentType type)
    {
        List<GameObject> items = GetWallsFromLevelType(type);

        // Random.Range with ints excludes the upper bound, so indices run 0 to Count-1; a type
        // with no walls gives an empty list and the index is out of range.
        return items[Random.Range(0, items.Count)];
    }

    public GameObject GetRandomGround(EnvironmentType type)
    {
        List<GameObject> items = GetGroundsFromLevelType(type);

        return items[Random.Range(0, items.Count)];
    }
}
