/*
 * Moves a pooled projectile that passes through targets and damages each character at most once
 * per spawn, adding upgrade effects when the player fires it. OnObjectSpawn sets the velocity,
 * turns the collider back on and schedules StopDamage at lifeTime. It schedules OnObjectDestroy
 * 1.5 seconds later, so the object lingers after it stops dealing damage. OnObjectDestroy clears
 * the hit list and returns the object to its pool. isPoison turns the damage into bleeding, and
 * isExplosion turns the push into a radial blast.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersistenceBullet : IBullet, IPooledObject
{
    public bool isExplosion;
    public bool isPoison;

    /// <summary>
    /// Characters already hit during this flight. A second trigger on one of them falls through to
    /// the non-character branch instead of dealing damage again.
    /// </summary>
    private List<GameObject> damagedChar = new List<GameObject>();
    private Rigidbody rb;

    public override void OnObjectSpawn()
    {
        rb = GetComponent<Rigidbody>();
        rb.velocity = transform.forward * speed;
        // The collider is turned back on because StopDamage turned it off during this object's
        // previous use from the pool.
        GetComponent<Collider>().enabled = true;

        Invoke("StopDamage", lifeTime);
        Invoke("OnObjectDestroy", lifeTime + 1.5f);
    }

    public override void OnObjectDestroy()
    {
        // Cancels any pending StopDamage or destroy call, so none carries over into the object's
        // next use from the pool.
        CancelInvoke();
        damagedChar.Clear();
        ObjectPooler.Instance.EnqueueToPool(tagName, this.gameObject);
    }

    public void StopDamage()
    {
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
        if (characterContent != null && !damagedChar.Contains(other.gameObject))
        {
            damagedChar.Add(other.gameObject);
            float damage = this.damage;

            // Upgrade effects apply only to bullets carrying the Player tag.
            if (tag.Equals("Player"))
            {
                EnemyCharacter enemy = other.GetComponent<EnemyCharacter>();
                WeaponUpgrade upgrade = UpgradesManager.Instance.GetSelectedWeaponUpgradeByType(GameController.Instance.player.plCharacter.currWeapon.weaponType);
                if (upgrade != null)
                {
                    if(upgrade.nameKey == "wpShotgunDamage")
                    {
                        // The shotgun damage upgrade gives a 25% chance to stun for 2 seconds.
                        if(Random.value < 0.25f)
                        {
                            enemy.SetStunnedState(2f);
                        }
                    } else if(upgrade.nameKey == "wpShotgunAttackSpeed")
                    {
                        // Close-range bonus from the attack-speed upgrade: under 1 unit from the
                        // player damage doubles, and under 2 units it is multiplied by 1.5. A
                        // damage of 10 becomes 20 or 15, and stays 10 any farther away.
                        if(Vector3.Distance(GameController.Instance.player.transform.position, enemy.transform.position) < 1f)
                        {
                            damage = damage * 2f;
                        } else if (Vector3.Distance(GameController.Instance.player.transform.position, enemy.transform.position) < 2f)
                        {
                            damage = damage * 1.5f;
                        }
                    }
                }
            }

            // Poison bullets deal no direct hit. They make EnemyCharacter targets bleed for 3
            // seconds at the computed damage.
            if (isPoison)
            {
                EnemyCharacter enemy = characterContent.GetComponent<EnemyCharacter>();
                if(enemy != null)
                {
                    enemy.SetBleedingState(3, damage, false);
                }
            }else if(damage == -1111)
            {
                EnemyCharacter enemy = characterContent.GetComponent<EnemyCharacter>();
                enemy.SetStunnedState(2f);
            }
            else
            {
                characterContent.HitBy(type, transform);
                characterContent.DoDamage(damage, false);
            }

            if (characterContent.canBePushed)
            {
                // Explosion bullets push outward from the bullet's position with radius 100; other
                // bullets push along the bullet's facing.
                if (isExplosion)
                {
                    other.GetComponent<Rigidbody>().AddExplosionForce(impulseForce, transform.position, 100, 0f, ForceMode.Impulse);
                }
                else
                {
                    other.GetComponent<Rigidbody>().AddForce(transform.forward * impulseForce, ForceMode.Impulse);
                }
            }
        }
        else
        {
            // Objects that aren't characters, and characters already hit, are pushed if they are
            // non-static and not tagged Enemy.
            if (!other.gameObject.isStatic && impulseForce > 0)
            {
                Rigidbody contentRb = other.GetComponent<Rigidbody>();
            if (contentRb != null && !other.tag.Equals("Enemy"))
                {
                    if (isExplosion)
                    {
                        contentRb.AddExplosionForce(impulseForce, transform.position, 100, 0f, ForceMode.Impulse);
                    }
                    else
                    {
                        contentRb.AddForce(transform.forward * impulseForce, ForceMode.Impulse);
                    }
                }
            }

            Vector3 vectRota = transform.rotation.eulerAngles;
            // Hit effects are turned 180 degrees in yaw, so they face back along the bullet's
            // path.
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
