/*
 * Moves a pooled projectile and turns it into a pooled explosion that carries the damage. This
 * happens when its lifetime runs out or when it hits anything its filters don't ignore.
 * OnObjectSpawn sets the velocity and schedules OnObjectDestroy. OnTriggerEnter applies direct
 * damage or impact effects, then calls OnObjectDestroy. That method picks the explosion pool from
 * the selected bazooka upgrade, may fire a ring of extra bullets, and returns this object to its
 * pool. Its CancelInvoke stops the scheduled call from running again after an early hit.
 */
using UnityEngine;

public class ExplosionBullet : IBullet, IPooledObject
{
    public string explosionTagName;

    private Rigidbody rb;

    public override void OnObjectSpawn()
    {
        // Velocity is set on every spawn, so a reused object moves along its current facing at the
        // speed the spawner just assigned.
        rb = GetComponent<Rigidbody>();
        rb.velocity = transform.forward * speed;

        Invoke("OnObjectDestroy", lifeTime);
    }

    public override void OnObjectDestroy()
    {
        string finalExplosionTagName = explosionTagName;
        float tempDamage = damage;
        WeaponUpgrade selectedUpgrade = UpgradesManager.Instance.GetSelectedWeaponUpgradeByType(GameController.Instance.player.plCharacter.currWeapon.weaponType);
        if (selectedUpgrade != null)
        {
            if(selectedUpgrade.nameKey == "wpBazookaDamage")
            {
                finalExplosionTagName = "BazookaPoison";
                // The poison upgrade switches to the poison pool and passes a tenth of the damage,
                // so 50 becomes 5.
                tempDamage = damage / 10;
            } else if(selectedUpgrade.nameKey == "wpBazookaRadius")
            {
                float rotY = 0;
                // Eight bullets spaced 45 degrees apart cover a full circle around the current
                // yaw, and each carries a tenth of the damage.
                for(int i = 0; i < 8; i++)
                {
                    Vector3 vect = transform.rotation.eulerAngles;
                    vect.y = vect.y + rotY;

                    GameObject bullet = ObjectPooler.Instance.SpawnFromPool("BasicBullet", transform.position, Quaternion.Euler(vect));
                    bullet.layer = gameObject.layer;
                    bullet.tag = this.tag;
                    IBullet bulletContent = bullet.GetComponent<IBullet>();
                    bulletContent.tagName = "BasicBullet";
                    bulletContent.speed = 10f;
                    bulletContent.lifeTime = 1f;
                    bulletContent.damage = damage * 0.1f;
                    bulletContent.dontDestroy = true;
                    bulletContent.OnObjectSpawn();

                    rotY += 45;
                }
            }
        }
        // The explosion is spawned on every path, with speed zeroed so it stays where the bullet
        // ended.
        GameObject explosion = ObjectPooler.Instance.SpawnFromPool(finalExplosionTagName, transform.position, transform.rotation);
        explosion.layer = gameObject.layer;
        explosion.tag = this.tag;
        IBullet explosionContent = explosion.GetComponent<IBullet>();
        explosionContent.tagName = finalExplosionTagName;
        explosionContent.speed = 0;
        explosionContent.damage = tempDamage;
        explosionContent.OnObjectSpawn();

        CancelInvoke();
        // Returned under tagName, which the spawner set to the pool this object came from.
        ObjectPooler.Instance.EnqueueToPool(tagName, this.gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Colliders with the same tag, Demon-tagged colliders and layer 2 (Unity's Ignore Raycast
        // layer) are ignored, and the bullet keeps flying.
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
        if (characterContent != null)
        {
            WeaponUpgrade selectedUpgrade = UpgradesManager.Instance.GetSelectedWeaponUpgradeByType(GameController.Instance.player.plCharacter.currWeapon.weaponType);
            if (selectedUpgrade != null)
            {
                if (selectedUpgrade.nameKey == "wpBazookaDamage")
                {
                    // With the poison upgrade, damage is divided by 3 before the hit, and
                    // OnObjectDestroy divides the result by 10 again. A damage of 30 deals 10 on
                    // contact and 1 in the poison explosion.
                    damage = damage / 3;
                }
            }

            characterContent.HitBy(type, transform);
            characterContent.DoDamage(damage, false);
            // Characters that can be pushed must carry a Rigidbody, because the result of
            // GetComponent is used without a check.
            if (characterContent.canBePushed)
                other.GetComponent<Rigidbody>().AddForce(transform.forward * impulseForce, ForceMode.Impulse);

            OnObjectDestroy();
        }
        else
        {
            // A non-static object that isn't a character is pushed when the bullet has an impulse,
            // unless it is tagged Enemy.
            if (!other.gameObject.isStatic && impulseForce > 0)
            {
                Rigidbody contentRb = other.GetComponent<Rigidbody>();
                if (contentRb != null && !other.tag.Equals("Enemy"))
                    contentRb.AddForce(transform.forward * impulseForce, ForceMode.Impulse);
            }

            Vector3 vectRota = transform.rotation.eulerAngles;
            // Hit effects face back toward the source, because the bullet's yaw is turned 180
            // degrees.
            vectRota = new Vector3(vectRota.x, vectRota.y + 180, vectRota.z);

            if (other.tag.Equals("MatStone"))
            {
                GameObject stoneHitFx = ObjectPooler.Instance.SpawnFromPool("StoneHitFx", transform.position, Quaternion.Euler(vectRota));
                IPooledObject stoneHitHitContent = stoneHitFx.GetComponent<IPooledObject>();
                stoneHitHitContent.OnObjectSpawn();
            } else if (other.tag.Equals("MatWood"))
            {
                GameObject woodHitFx = ObjectPooler.Instance.SpawnFromPool("WoodHitFx", transform.position, Quaternion.Euler(vectRota));
                IPooledObject woodHitHitContent = woodHitFx.GetComponent<IPooledObject>();
                woodHitHitContent.OnObjectSpawn();
            }

            OnObjectDestroy();
        }
    }
}
