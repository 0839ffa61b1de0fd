/*
 * Acts as a flame cone that damages characters again and again while they stay in its trigger,
 * with hits on each target spaced by rate. FlamethrowerGun turns it on with StartFlame and off
 * with EndFlame, which toggle the collider and the chosen particle object; EndFlame also clears
 * the per-target timers. Start picks the particle object from the player's flamethrower skin. With
 * the radius upgrade, Start also reshapes that particle system into a narrow, longer-lived stream.
 * Awake caches the collider and renderer, so EndFlame works even when another object's Start calls
 * it first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FlameBullet : IBullet
{
    public GameObject partFlames;
    public GameObject partSwirl;
    public GameObject partFireFighter;

    /// <summary>
    /// When set, damage is divided by the target's defense before it is passed on as true damage.
    /// </summary>
    public bool trueDamage;

    /// <summary>
    /// Particle object shown while the flame is on. It defaults to partFlames and may be null,
    /// which both toggles check.
    /// </summary>
    private GameObject finalPart;

    private Collider flameCollider;
    private Renderer flameRenderer;

    /// <summary>
    /// Minimum seconds between two hits on the same target.
    /// </summary>
    public float rate = 0.5f;

    /// <summary>
    /// Pairs a target with the earliest real time at which it may be hit again.
    /// </summary>
    class LastDamages{
        public GameObject gObject;
        public float lastDamageTime;

        public LastDamages(GameObject gObject, float lastDamageTime)
        {
            this.gObject = gObject;
            this.lastDamageTime = lastDamageTime;
        }
    }
    List<LastDamages> damageStats = new List<LastDamages>();

    private void Awake()
    {
        flameCollider = GetComponent<Collider>();
        flameRenderer = GetComponent<Renderer>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // A lifetime of zero or less keeps the flame alive until something else destroys it.
        if(lifeTime > 0)
        {
            Invoke("OnObjectDestroy", lifeTime);
        }

        // All three particle objects start hidden; StartFlame later shows only finalPart.
        if (partSwirl != null)
        {
            partSwirl.SetActive(false);
        }
        if (partFlames != null)
        {
            partFlames.SetActive(false);
        }
        if (partFireFighter != null)
        {
            partFireFighter.SetActive(false);
        }

        finalPart = partFlames;
        // Skins apply only when this flame carries the player's tag and the player holds the
        // flamethrower.
        if (tag.Equals(GameController.Instance.player.tag))
        {
            SkinData skin = null;
            if(GameController.Instance.player.plCharacter.currWeapon.weaponType == WeaponType.Flamethrower)
            {
                skin = UpgradesManager.Instance.GetSelectedSkinByType(SkinType.Flamethrower);
            }

            if(skin != null)
            {
                if (skin.nameKey.Equals("flamehrowerGhostbusters"))
                {
                    finalPart = partSwirl;
                } else if (skin.nameKey.Equals("flamehrowerFireman"))
                {
                    finalPart = partFireFighter;
                }
            }
        }

        if (tag.Equals("Player"))
        {
            WeaponUpgrade upgrade = UpgradesManager.Instance.GetSelectedWeaponUpgradeByType(GameController.Instance.player.plCharacter.currWeapon.weaponType);
            if (upgrade != null)
            {
                if (upgrade.nameKey == "wpFlameThrowerRadius")
                {
                    // The radius upgrade turns off the force and size changes, narrows the
                    // emission cone to 1 degree and fixes particle size. It also gives particles a
                    // 3 second life and caps them at 40. Unity's module structs write through to
                    // the particle system, so changing these local copies takes effect.
                    ParticleSystem particle = finalPart.GetComponent<ParticleSystem>();

                    ParticleSystem.ForceOverLifetimeModule fSettings = particle.forceOverLifetime;
                    fSettings.enabled = false;

                    ParticleSystem.SizeOverLifetimeModule sSettings = particle.sizeOverLifetime;
                    sSettings.enabled = false;

                    ParticleSystem.ShapeModule shapeSettings = particle.shape;
                    shapeSettings.angle = 1f;

                    ParticleSystem.MainModule pSettings = particle.main;
                    ParticleSystem.MinMaxCurve sizeCurve = pSettings.startSize;
                    sizeCurve.constant = 1.1f;
                    pSettings.startSize = sizeCurve;
                    pSettings.maxParticles = 40;
                    ParticleSystem.MinMaxCurve lifetimeCurve = pSettings.startLifetime;
                    lifetimeCurve.constantMin = lifetimeCurve.constantMax = 3f;
                    pSettings.startLifetime = lifetimeCurve;
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        DoDamage(other);
    }


    /// <summary>
    /// Entering and staying both go through DoDamage; the per-target timer decides whether a hit
    /// lands.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        DoDamage(other);
    }

    void DoDamage(Collider other)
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
        if (characterContent != null)
        {
            // A first contact adds an entry and hits at once. Later contacts hit only after the
            // stored time has passed, then move that time forward by rate. With rate 0.5, a target
            // inside the flame is hit about twice a second. Real time is used, so the interval is
            // unaffected by time scale.
            LastDamages lastDamage = damageStats.Find(item => item.gObject == other.gameObject);
            if (lastDamage != null)
            {
                if (lastDamage.lastDamageTime < Time.realtimeSinceStartup)
                {
                    lastDamage.lastDamageTime = Time.realtimeSinceStartup + rate;
                }
                else
                {
                    return;
                }
            }
            else
            {
                damageStats.Add(new LastDamages(other.gameObject, Time.realtimeSinceStartup + rate));
            }

            if (tag.Equals("Player"))
            {
                EnemyCharacter enemy = other.GetComponent<EnemyCharacter>();
                WeaponUpgrade upgrade = UpgradesManager.Instance.GetSelectedWeaponUpgradeByType(GameController.Instance.player.plCharacter.currWeapon.weaponType);
                if (upgrade != null)
                {
                    if (upgrade.nameKey == "wpFlameThrowerDamage")
                    {
                        // The damage upgrade gives each landed hit a 20% chance to make the enemy
                        // bleed.
                        if (Random.value < 0.2f)
                        {
                            enemy.SetBleedingState(3f, 0.75f, true);
                        }
                    }
                }
            }

            characterContent.HitBy(type, transform);
            float damage = this.damage;
            if (trueDamage)
            {
                // With defense 2, a damage of 10 becomes 5 before it is sent as true damage.
                damage = damage / characterContent.defense;
            }
            characterContent.DoDamage(damage, trueDamage);
            if (characterContent.canBePushed)
                other.GetComponent<Rigidbody>().AddForce(transform.forward * impulseForce, ForceMode.Impulse);
        }
    }

    public void StartFlame()
    {
        flameCollider.enabled = true;
        if(finalPart != null)
        {
            finalPart.SetActive(true);
        }
    }

    public void EndFlame()
    {
        flameCollider.enabled = false;
        flameRenderer.enabled = false;
        if (finalPart != null)
        {
            finalPart.SetActive(false);
        }
        // Clearing the timers lets the next burst hit every target at once.
        damageStats.Clear();
    }

    public override void OnObjectDestroy()
    {
        CancelInvoke();
        // Unlike the pooled bullets, the flame is destroyed outright.
        Destroy(gameObject);
    }
}
