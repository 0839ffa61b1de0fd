/*
 * Shared base for projectiles and damage volumes: fields the spawner fills before calling
 * OnObjectSpawn, plus empty virtual spawn and destroy hooks.
 */
using UnityEngine;

public class IBullet : MonoBehaviour
{
    public float damage;
    public float speed;
    public float lifeTime;
    public float impulseForce;
    public string tagName;
    public GameObject ignoreEnemy;
    public bool stopBouncing;
    public bool dontDestroy;

    public HitType type;

    public virtual void OnObjectSpawn()
    {

    }

    public virtual void OnObjectDestroy()
    {

    }
}
