/*
 * Drives a projectile weapon on a cooldown. Start shortens the fire interval with the attack-speed
 * tree upgrade and stores the result as baseRate. Update counts time until canFire is restored,
 * and Fire spends that flag to spawn one pooled bullet. Fire may also recompute rate from baseRate
 * when certain weapon upgrades are selected, so Start must run before the first shot. UpdateSkin
 * swaps the model under SkinHolder and can point bulletTagName at another pool, which every later
 * Fire then uses.
 */
using System;
using UnityEngine;

public class BasicGun : IWeapon
{
    public Transform SkinHolder;

    /// <summary>
    /// Instance currently shown under SkinHolder; UpdateSkin destroys it before creating the next
    /// one, so only one skin exists at a time.
    /// </summary>
    private GameObject currSkin;

    /// <summary>
    /// Fire interval after the tree upgrade. Fire derives rate from it on each shot, so upgrade
    /// changes don't compound from one shot to the next.
    /// </summary>
    private float baseRate;

    void Start()
    {
        // With no spawn point assigned, bullets leave from the gun's own position.
        if (bulletPoint == null)
        {
            bulletPoint = transform;
        }

        if (id != 5)
        {
            // Shortens the interval by the tree value read as a percent: a rate of 0.5 with a
            // value of 20 becomes 0.5 - 0.1 = 0.4. Items whose id is 5 skip this step.
            rate -= rate * UpgradesManager.Instance.CalculateTreeValue(UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.AttackSpeed)) / 100;
            // The floor of 0.025 seconds keeps a large percentage from making the interval zero or
            // negative.
            if (rate < 0.025f)
            {
                rate = 0.025f;
            }
        }
        baseRate = rate;
        UpdateSkin();
    }

    // Update is called once per frame
    void Update()
    {
        if (!canFire)
        {
            // Time accumulates only while firing is blocked; reaching rate resets the timer and
            // lets Fire shoot again.
            currTime += Time.deltaTime;
            if (currTime >= rate)
            {
                currTime = 0;
                canFire = true;
            }
        }
    }

    public override void Fire()
    {
        if (canFire)
        {
            canFire = false;
            float damage = this.damage;

            // The upgrade is looked up by the player's current weapon type, not by this gun's
            // weaponType field.
            WeaponUpgrade selectedUpgrade = UpgradesManager.Instance.GetSelectedWeaponUpgradeByType(GameController.Instance.player.plCharacter.currWeapon.weaponType);
            if (selectedUpgrade != null)
            {
                if (selectedUpgrade.nameKey == "wpUziDamage")
                {
                    int comboNb = 0;
                    float addDamage = 0f;
                    // Each combo point above 20 adds 0.05, with at most 100 points counted. A
                    // combo of 30 gives addDamage 0.5 and rate = baseRate / 1.0. Below 20 the
                    // interval doubles (baseRate / 0.5), and at 120 or more it is baseRate / 5.5.
                    if (GameController.Instance.hudManager.playerHud.comboNb >= 20)
                    {
                        comboNb = GameController.Instance.hudManager.playerHud.comboNb - 20;
                        if (comboNb > 100)
                        {
                            comboNb = 100;
                        }

                        addDamage = 0.05f * comboNb;
                    }
                    rate = baseRate * (1f/(0.5f+addDamage));
                    if (rate < 0.025f)
                    {
                        rate = 0.025f;
                    }
                    Debug.Log(rate);
                } else if(selectedUpgrade.nameKey == "wpBazookaCritChance")
                {
                    // This upgrade halves both the interval and the base damage, giving twice the
                    // shots at half strength each.
                    rate = baseRate * 0.5f;
                    if (rate < 0.025f)
                    {
                        rate = 0.025f;
                    }
                    damage = this.damage * 0.5f;
                }
            }

            if (GameController.Instance.player != null)
            {
                // Bazooka and shotgun share one attack animation; every other weapon type uses the
                // gun animation.
                if (GameController.Instance.player.plCharacter.currWeapon.weaponType == WeaponType.Bazooka || GameController.Instance.player.plCharacter.currWeapon.weaponType == WeaponType.Shotgun)
                {
                    GameController.Instance.player.states.anim.Play("ShotgunAttack");
                }
                else
                {
                    GameController.Instance.player.states.anim.Play("GunAttack");
                }
            }

            AudioManager.instance.Play("Shoot");
            // The bullet takes the player's rotation and the gun's layer and tag, so the bullet
            // scripts ignore colliders that share that tag.
            GameObject bullet = ObjectPooler.Instance.SpawnFromPool(bulletTagName, bulletPoint.position, GameController.Instance.player.transform.rotation);
            bullet.layer = gameObject.layer;
            bullet.tag = this.tag;
            IBullet bulletContent = bullet.GetComponent<IBullet>();
            bulletContent.tagName = bulletTagName;
            bulletContent.speed = speed;
            // The damage tree value is added flatly after any upgrade scaling, so the halving
            // above does not reduce it.
            bulletContent.damage = damage + UpgradesManager.Instance.CalculateTreeValue(UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Damage));
            // The bullet's fields are set before OnObjectSpawn, because the spawn hook reads speed
            // and lifetime to start the bullet moving.
            bulletContent.OnObjectSpawn();
        }
    }

    public void UpdateSkin()
    {
        SkinData skin = null;
        // Weapon types map one to one onto skin types. When no skin is selected, the current model
        // and bullet pool stay as they are.
        switch (weaponType)
        {
            case WeaponType.Revolver:
                skin = UpgradesManager.Instance.GetSelectedSkinByType(SkinType.Revolver);
                break;
            case WeaponType.Shotgun:
                skin = UpgradesManager.Instance.GetSelectedSkinByType(SkinType.Shotgun);
                break;
            case WeaponType.Bazooka:
                skin = UpgradesManager.Instance.GetSelectedSkinByType(SkinType.Bazooka);
                break;
            case WeaponType.Flamethrower:
                skin = UpgradesManager.Instance.GetSelectedSkinByType(SkinType.Flamethrower);
                break;
            case WeaponType.Uzi:
                skin = UpgradesManager.Instance.GetSelectedSkinByType(SkinType.Uzi);
                break;
        }
        if(skin != null)
        {

            if (currSkin != null)
            {
                Destroy(currSkin);
            }
            GameObject instance = Instantiate(skin.prefab, SkinHolder);
            currSkin = instance;

            // These skins switch to a different bullet pool tag; other skins leave bulletTagName
            // at its existing value.
            if (skin.nameKey.Equals("uziFlower"))
            {
                bulletTagName = "UziBulletFlower";
            }
            if (skin.nameKey.Equals("revolverShuriken"))
            {
                bulletTagName = "ShurikenBullet";
            }
            if (skin.nameKey.Equals("bazookaFireworks"))
            {
                bulletTagName = "BazookaFireworksBullet";
            }
        }

            
    }
}
