/*
 * Spawn and destroy hooks that pooled objects implement for reuse.
 */
using UnityEngine;

public interface IPooledObject
{
    void OnObjectSpawn();
    void OnObjectDestroy();
}
