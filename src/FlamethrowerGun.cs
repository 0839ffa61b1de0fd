/*
 * Runs a continuous flame weapon. Fire turns on the attached FlameBullet, and Update turns it off
 * once rate seconds pass without another Fire call, because each call resets the timer. A second
 * timer charges a fireball, which Fire launches from the pool when the player has the flamethrower
 * attack-speed upgrade. Start turns the flame off and gives it this weapon's layer and tag before
 * the first shot.
 */
using UnityEngine;

public class FlamethrowerGun : IWeapon
{
    public FlameBullet flameBullet;
    public Transform SkinHolder;

    private GameObject currSkin;

    /// <summary>
    /// Seconds the fireball needs to charge. Fire resets this count on every call, so it fills only
    /// during a gap of that length between calls.
    /// </summary>
    private float chargeFireballTime = 5f;

    private bool canFireball;
    private float currFirebalTime;

    void Start()
    {
        // The flame starts off and takes this weapon's layer and tag, so its trigger ignores
        // colliders with the same tag.
        flameBullet.EndFlame();
        flameBullet.gameObject.layer = gameObject.layer;
        flameBullet.tag = this.tag;
        if (bulletPoint == null)
        {
            bulletPoint = transform;
        }

        UpdateSkin();
    }

    // Update is called once per frame
    void Update()
    {
        if (!canFireball)
        {
            currFirebalTime += Time.deltaTime;
            if(currFirebalTime >= chargeFireballTime)
            {
                canFireball = true;
                currFirebalTime = 0f;
            }
        }
        // While the flame is on, the timer counts toward rate. Reaching it ends the flame and lets
        // Fire start it again.
        if (!canFire)
        {
            currTime += Time.deltaTime;
            if(currTime >= rate)
            {
                currTime = 0f;
                canFire = true;
                flameBullet.EndFlame();
            }
        }
    }

    public override void Fire()
    {
        // Resetting both timers on each call keeps the flame alive as long as calls arrive within
        // rate seconds of each other.
        currTime = 0f;
        currFirebalTime = 0f;
        if (canFire)
        {
            canFire = false;

            // The fireball fires only from a Player-tagged weapon with the flamethrower
            // attack-speed upgrade selected; otherwise a charged fireball stays unused.
            if (canFireball && tag.Equals("Player"))
            {
                WeaponUpgrade selectedUpgrade = UpgradesManager.Instance.GetSelectedWeaponUpgradeByType(GameController.Instance.player.plCharacter.currWeapon.weaponType);
                if (selectedUpgrade != null)
                {
                    if (selectedUpgrade.nameKey == "wpFlameThrowerAttackSpeed")
                    {
                        canFireball = false;
                        GameObject bullet = ObjectPooler.Instance.SpawnFromPool(bulletTagName, bulletPoint.position, GameController.Instance.player.transform.rotation);
                        bullet.layer = gameObject.layer;
                        bullet.tag = this.tag;
                        IBullet bulletContent = bullet.GetComponent<IBullet>();
                        bulletContent.tagName = bulletTagName;
                        bulletContent.speed = 15;
                        bulletContent.lifeTime = 5;
                        bulletContent.impulseForce = 10f;
                        // The fireball flies at speed 15 for 5 seconds and deals four times the
                        // weapon damage, so a damage of 10 gives 40.
                        bulletContent.damage = damage * 4;
                        bulletContent.OnObjectSpawn();
                    }
                }
            }
            flameBullet.StartFlame();
        }
    }

    public void UpdateSkin()
    {
        SkinData skin = null;
        // Same skin mapping as in BasicGun, but the bullet pool tag is never changed.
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
        if (skin != null)
        {
            if (currSkin != null)
            {
                Destroy(currSkin);
            }
            GameObject instance = Instantiate(skin.prefab, SkinHolder);
            currSkin = instance;
        }
    }
}
