/*
 * Acts as a damage volume that outside calls switch on and off, not a moving projectile. The
 * collider starts disabled, StartDamage enables it, and StopDamage disables it and forgets which
 * characters were hit. Between those calls each character takes damage and a push at most once, so
 * each StartDamage and StopDamage pair forms one attack.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersistenceDamage : IBullet
{
    public bool isExplosion;
    public bool isPoison;

    /// <summary>
    /// Characters hit in the current window; StopDamage clears it so the next window can hit them
    /// again.
    /// </summary>
    private List<GameObject> damagedChar = new List<GameObject>();
    private Rigidbody rb;

    private void Start()
    {
        // Disabled at start, so nothing is hit until StartDamage is called.
        GetComponent<Collider>().enabled = false;
    }

    public void StartDamage()
    {
        GetComponent<Collider>().enabled = true;
    }

    public void StopDamage()
    {
        damagedChar.Clear();
        GetComponent<Collider>().enabled = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(tag))
        {
            return;
        }
        else if (other.CompareTag("Demon"))
        {
            return;
        }
        else if (other.gameObject.layer == 2)
        {
            return;
        }

        Character characterContent = other.GetComponent<Character>();
        // A character already in the list goes to the else branch. It can still be pushed if it
        // isn't tagged Enemy, and it still produces a hit effect.
        if (characterContent != null && !damagedChar.Contains(other.gameObject))
        {
            damagedChar.Add(other.gameObject);

            characterContent.HitBy(type, transform);
            characterContent.DoDamage(damage, false);
            if (characterContent.canBePushed)
                other.GetComponent<Rigidbody>().AddForce(transform.forward * impulseForce, ForceMode.Impulse);
        }
        else
        {
            if (!other.gameObject.isStatic && impulseForce > 0)
            {
                Rigidbody contentRb = other.GetComponent<Rigidbody>();
                if (contentRb != null && !other.tag.Equals("Enemy"))
                    contentRb.AddForce(transform.forward * impulseForce, ForceMode.Impulse);
            }

            Vector3 vectRota = transform.rotation.eulerAngles;
            // The yaw is turned 180 degrees so the effect faces back toward the source.
            vectRota = new Vector3(vectRota.x, vectRota.y + 180, vectRota.z);

            if (other.tag.Equals("MatStone"))
            {
                GameObject stoneHitFx = ObjectPooler.Instance.SpawnFromPool("StoneHitFx", transform.position, Quaternion.Euler(vectRota));
                IPooledObject stoneHitHitContent = stoneHitFx.GetComponent<IPooledObject>();
                stoneHitHitContent.OnObjectSpawn();
            }
            else if (other.tag.Equals("MatWood"))
            {
                GameObject woodHitFx = ObjectPooler.Instance.SpawnFromPool("WoodHitFx", transform.position, Quaternion.Euler(vectRota));
                IPooledObject woodHitHitContent = woodHitFx.GetComponent<IPooledObject>();
                woodHitHitContent.OnObjectSpawn();
            }
        }
    }
}
