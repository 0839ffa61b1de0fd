/*
 * Base combatant component whose Start runs Init, which copies the base attributes into the
 * current ones; the hit, damage, heal and energy methods then change those values. DoDamage
 * subtracts HP, shows pooled float text chosen by the runtime subclass and, on reaching zero,
 * calls DoDead once, guarded by isDead. DoDead spawns loot and destroys the GameObject. The enums
 * name power, status and hit kinds, and HitType selects the hit effect.
 */
using LevelGeneration;
using UnityEngine;

#region Enum

public enum PowerType
{
    healthRegen,
    energyRegen,
    healthContainer,
    energyContainer
}

public enum StateType
{
    dizzy,
    stunned,
    poison,
    burn
}

public enum HitType
{
    commonBullet,
    contact
}

#endregion Enum

public class Character : MonoBehaviour
{
    #region Class

    [HideInInspector]
    public bool isDead;
    public bool canBePushed = true;

    [Header("Base Attributes")]
    public float baseMaxHP;
    public float baseMaxEnergy;
    public float baseDefense;
    public float baseDamage;

    [Header("Current Attributes")]
    public float maxHP;
    public float currentHP;
    public float maxEnergy;
    public float currentEnergy;
    public int level;   
    public float defense;
    public float damage;
    public float critChance;
    public float critMultiplier;
    public float powerDamage;

    [Header("Hit FX")]
    public GameObject defaultHitFX;
    public GameObject commonBulletFX;
    public GameObject destroyFx;

    [Header("State FX")]
    public GameObject dizzyStateFX;
    public GameObject stunnedStateFX;
    public GameObject burnedStateFx;
    public GameObject poisonStateFx;

    #endregion Class

    #region Base methods

    // Start is called before the first frame update
    protected void Start()
    {
        // Init is virtual, so for enemies EnemyCharacter's override, which scales the base values
        // first, is what runs here.
        Init();
    }

    #endregion Base methods

    #region Start & Update

    public virtual void Init()
    {
        maxHP = baseMaxHP;
        maxEnergy = baseMaxEnergy;
        damage = baseDamage;
        defense = baseDefense;

        // EnemyCharacter.DoDamage divides by defense / 4, so a zero defense would make the damage
        // infinite; this floor keeps the division finite.
        if (defense <= 0)
            defense = 0.001f;

        // HP and energy start full at the new maxima, so calling Init again also wipes any damage
        // taken.
        currentHP = maxHP;
        currentEnergy = maxEnergy;
    }

    #endregion Start & Update

    #region Hit - Damage - Heal

    public virtual void HitBy(HitType type, Transform hitTransform)
    {
        GameObject fx = null;
        // Both hit types pick commonBulletFX; defaultHitFX is used only when that field is
        // unassigned, and nothing spawns when both are empty.
        switch (type)
        {
            case HitType.commonBullet:
                fx = commonBulletFX;
                break;
            case HitType.contact:
                fx = commonBulletFX;
                break;
        }

        if (fx == null)
            fx = defaultHitFX;

        if (fx)
        {
            Instantiate(fx, hitTransform.position, hitTransform.rotation);
        }
    }

    public virtual void DoDamage(float damage, bool trueDamage = false)
    {
        // The amount is subtracted exactly as passed in; overrides such as EnemyCharacter.DoDamage
        // scale it before calling here.
        this.currentHP -= damage;

        // The float text pool is picked by runtime subclass, so any other Character subclass shows
        // no number.
        if (this is EnemyCharacter)
        {
            var damageText = ObjectPooler.Instance.SpawnFromPool("EnemyFloatText",
                transform.position + Vector3.up * 1f, transform.rotation);
            damageText.GetComponent<InGameFloatText>().ShowText(damage.ToString());
        }
        else if (this is PlayerCharacter)
        {
            var damageText = ObjectPooler.Instance.SpawnFromPool("FloatText",
                transform.position + Vector3.up * 1f, transform.rotation);
            damageText.GetComponent<InGameFloatText>().ShowText(damage.ToString());
        }

        if (currentHP <= 0)
        {
            currentHP = 0f;
            // Unity's Destroy takes effect at the end of the frame, so further hits in the same
            // frame reach this point again; isDead limits DoDead to one call.
            if (!isDead)
            {
                isDead = true;
                DoDead();
            }
        }
    }

    public virtual void DoHealth(float health)
    {
        if (isDead)
            return;

        currentHP += health;
        // Healing is capped at maxHP, but the text shows the requested amount: 95 of 100 HP healed
        // by 10 ends at 100 and displays 10.
        if (currentHP > maxHP) currentHP = maxHP;

        var damageText = ObjectPooler.Instance.SpawnFromPool("HealthFloatText",
            transform.position + Vector3.up * 1f, transform.rotation);
        damageText.GetComponent<InGameFloatText>().ShowText(health.ToString());
    }

    public virtual void DoEnergy(float energy)
    {
        // Dead characters gain no energy; like healing, it caps at maxEnergy, and its text also
        // comes from the HealthFloatText pool.
        if (isDead)
            return;

        currentEnergy += energy;
        if (currentEnergy > maxEnergy) currentEnergy = maxEnergy;

        var damageText = ObjectPooler.Instance.SpawnFromPool("HealthFloatText",
            transform.position + Vector3.up * 1f, transform.rotation);
        damageText.GetComponent<InGameFloatText>().ShowText(energy.ToString());
    }

    /// <summary>
    /// Does not refuse when energy is short: spending 3 with 2 left leaves 0.
    /// </summary>
    public virtual void UseEnergy(float amount)
    {
        currentEnergy -= amount;
        if (currentEnergy < 0)
            currentEnergy = 0;
    }

    public virtual void RestoreEnergy(float amount)
    {
        currentEnergy += amount;
        if (currentEnergy > maxEnergy) currentEnergy = maxEnergy;
    }

    public virtual void DoDead()
    {
        GenerateLoot();
        Destroy(gameObject);
    }

    public virtual void GenerateLoot()
    {
        // Four coins are spawned at this character's x and z but at the player's height; integer
        // Random.Range excludes 25, so each is worth 15 to 24.
        for (int i = 0; i < 4; i++)
        {
            var eyecoin = ObjectPooler.Instance.SpawnFromPool("EyecoinContainer",
                new Vector3(this.transform.position.x, GameController.Instance.player.transform.position.y, this.transform.position.z),
                this.transform.rotation).GetComponent<PickupEyecoin>();
            eyecoin.value = Random.Range(15, 25);
            eyecoin.OnObjectSpawn();
        }
    }

    #endregion Hit - Damage - Heal
}
