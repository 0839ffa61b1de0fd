/*
 * Keeps a queue of inactive, reusable objects for each tag, filled when the game starts and
 * parented to this object. SpawnFromPool takes an object out of the queue, turning it on and
 * placing it. When a queue is empty it first makes one more. EnqueueToPool turns an object off and
 * puts it back. Instance is set in Awake, but the queues exist only after Start, so calls made
 * before Start reach a null dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
    [System.Serializable]
    public class Pool {
        public string tag;
        public GameObject prefab;
        public int size;
    }

    public List<Pool> pools;
    public Dictionary<string, Queue<GameObject>> poolDictionary;

    public static ObjectPooler Instance;

    private void Awake() {
        Instance = this;
    }

    void Start()
    {
        poolDictionary = new Dictionary<string, Queue<GameObject>>();

        foreach (Pool pool in pools) {
            Queue<GameObject> objectPool = new Queue<GameObject>();
            for (int i = 0; i < pool.size; i++) {
                GameObject obj = Instantiate(pool.prefab, transform);
                obj.SetActive(false);
                objectPool.Enqueue(obj);
            }
            // Dictionary.Add throws if two pools share a tag.
            poolDictionary.Add(pool.tag, objectPool);
        }
    }

    public GameObject SpawnFromPool(string tag, Vector3 position, Quaternion rotation) {
        if (!poolDictionary.ContainsKey(tag)) {
            Debug.LogWarning("Pool with tag " + tag + " doesn't exist.");
            return null;
        }

        // An empty pool grows by one object instead of failing, so the pool can get bigger than
        // its configured size.
        if (poolDictionary[tag].Count == 0) {
            GameObject newObj = Instantiate(pools.Find(pool => pool.tag.Equals(tag)).prefab, transform);
            newObj.SetActive(false);
            poolDictionary[tag].Enqueue(newObj);
        }

        GameObject objectToSpawn = poolDictionary[tag].Dequeue();
        objectToSpawn.SetActive(true);
        objectToSpawn.transform.position = position;
        objectToSpawn.transform.rotation = rotation;
        return objectToSpawn;
    }

    /// <summary>
    /// Returning an object is optional: an object that is never returned is simply never reused.
    /// </summary>
    public void EnqueueToPool(string tag, GameObject obj) {
        if (!poolDictionary.ContainsKey(tag)) {
            Debug.LogWarning("Pool with tag " + tag + " doesn't exist.");
            return;
        }

        obj.SetActive(false);
        poolDictionary[tag].Enqueue(obj);
    }
}
