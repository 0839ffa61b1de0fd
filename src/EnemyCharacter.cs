/*
 * Enemy combatant built on Character. Init scales its base stats by the player's level. DoDamage
 * turns raw hit values into final damage from the player's level, damage, crit stats and pet
 * bonuses. DoDead grants player rewards, calls reportBack, drops loot and destroys the object.
 * Status effects (stun, dizziness, and a bleeding timer shown as poison or burn) are started by
 * the Set…State methods, each subject to an avoidance roll, and are ended by Update against
 * real-time deadlines. Boss enemies also drive the HUD boss bar.
 */
using LevelGeneration;
using UnityEngine;

public class EnemyCharacter : Character
{
    public delegate void ReportBackDelegate();
    public bool isBoss;
    public bool isStunned;
    public bool isDizzy;
    public bool isBurned;
    public bool isPoisoned;
    /// <summary>
    /// Speed multiplier read by SillyChaseShootAI while dizzy; Update resets it to 0 when dizziness
    /// ends.
    /// </summary>
    public float dizzySpeedPerc;
    public bool isBleeding;
    public bool isInfectious;
    /// <summary>
    /// Chance from 0 to 1 that CanAlterateState rejects a new status effect.
    /// </summary>
    [Range(0, 1)]
    public float avoidAlteratedStatesChance;

    [Header("Loot values")]
    public int minEyecoins;
    public int maxEyecoins;
    [Range(0, 1)]
    public float newWeaponChance;
    [Range(0, 1)]
    public float newPowerChance;
    [Range(0, 1)]
    public float healthChance;
    [Range(0, 1)]
    public float energyChance;
    [Range(0, 1)]
    public float keyChance;

    [Header("To test")]
    [Tooltip("Cannot be damaged by enemies or trap")]
    public bool godmode = false;

    [Header("Enemy values")]
    public float contactDamage = 5;
    public float contactImpulseForce = 10;
    public IWeapon currWeapon;
    public BaseAI myBaseAI;
    /// <summary>
    /// Called by DoDead, when set, after loot is generated and before the object is destroyed.
    /// </summary>
    public ReportBackDelegate reportBack;
    
    private float stunnedTime;
    private float dizzyTime;

    private float bleedingTime;
    [HideInInspector]
    public float bleedingDamage;
    private float bleedingCurrTick;

    private void Update()
    {
        if (isStunned && stunnedStateFX != null)
        {
            stunnedStateFX.SetActive(true);
        }

        // Expiry uses unscaled real time, so a state set with duration 2 ends two real seconds
        // later even if Time.timeScale changes.
        if (isStunned && Time.realtimeSinceStartup >= stunnedTime)
        {
            isStunned = false;
            if (stunnedStateFX != null)
            {
                stunnedStateFX.SetActive(false);
            }
        }

        if (isDizzy)
        {
            dizzyStateFX.SetActive(true);
        }

        if (isDizzy && Time.realtimeSinceStartup >= dizzyTime)
        {
            isDizzy = false;
            dizzySpeedPerc = 0;
            dizzyStateFX.SetActive(false);
        }

        // While bleeding, the enemy shows poison or burn visuals according to isPoisoned and
        // isBurned and takes bleedingDamage for every accumulated second of scaled frame time,
        // then takes it once more when the deadline passes before every bleeding flag is cleared.
        if (isBleeding)
        {
            if (isPoisoned)
            {
                poisonStateFx.SetActive(true);
            }

            if (isBurned)
            {
                burnedStateFx.SetActive(true);
            }

            // With duration 3.5 and damage 2, ticks land near 1, 2 and 3 seconds and the expiry
            // hit lands at 3.5, for about 8 damage in total.
            if (Time.realtimeSinceStartup >= bleedingTime)
            {
                isBleeding = false;
                // Passing true skips the level and defense formula in DoDamage but not the pet
                // bonuses.
                DoDamage(bleedingDamage, true);
                bleedingDamage = 0;
                isInfectious = false;
                bleedingCurrTick = 0;

                poisonStateFx.SetActive(false);
                burnedStateFx.SetActive(false);
                isPoisoned = false;
                isBurned = false;
            }
            else
            {
                bleedingCurrTick += Time.deltaTime;
                if (bleedingCurrTick >= 1f)
                {
                    bleedingCurrTick = 0;
                    DoDamage(bleedingDamage, true);
                }
            }
        }
    }

    #region Hit - Damage - Heal

    public override void DoDamage(float damage, bool trueDamage = false)
    {
        if (godmode)
            return;

        if (!trueDamage)
        {
            // Worked example: player level 10, player damage 20, defense 8 and a raw value of 5
            // give (30 / 250) × (20 / 2) × 5 = 6, rounded up; higher defense lowers the result
            // through defense / 4.
            damage = Mathf.Ceil((2 * GameController.Instance.player.plCharacter.level + 10) / 250f * (GameController.Instance.player.plCharacter.damage / (defense / 4)) * damage);

            // critChance is a percentage compared against a roll from 0 to 100, and critMultiplier
            // is also a percentage: 150 turns 6 into 9.
            if (Random.value * 100 < GameController.Instance.player.plCharacter.critChance)
                damage = damage * (GameController.Instance.player.plCharacter.critMultiplier / 100);
        } 

        // CHERRY DMG INCREASE
        if(GameController.Instance.player.plCharacter.myPetIA.selectedPet == PetType.Cherry)
        {
            // With the Cherry pet selected, every hit, true damage included, is raised by 10
            // percent.
            damage = damage + (damage * 0.1f);
        }

        // PET CHERRY DEF BONUS
        if (GameController.Instance.player.plCharacter.myPetIA.CanDo("petCherryDefense"))
        {
            // The bonus grows as the player's HP falls: at 25 percent HP the damage is multiplied
            // by 1.75.
            float healthPerc = GameController.Instance.player.plCharacter.currentHP / GameController.Instance.player.plCharacter.maxHP;
            float bonus = 1 - healthPerc;
            damage = damage + (damage * bonus);
        }
        
        base.DoDamage(damage, false);

        if (isBoss)
        {
            var bossHP = Mathf.Clamp01(currentHP / maxHP);
            GameController.Instance.hudManager.bossBar.UpdateBar(bossHP);
        }
    }

    #endregion Hit - Damage - Heal

    #region Override methods

    public override void Init()
    {
        // Each base stat is raised by the player's level as a percentage before base.Init copies
        // it: at level 10 a baseMaxHP of 50 becomes 55. The result is written back into the base
        // fields, so each further Init call scales again.
        baseMaxHP = GameController.Instance.player.plCharacter.level / 100f * baseMaxHP + baseMaxHP;
        baseMaxEnergy = GameController.Instance.player.plCharacter.level / 100f * baseMaxEnergy + baseMaxEnergy;
        baseDefense = GameController.Instance.player.plCharacter.level / 100f * baseDefense + baseDefense;
        baseDamage = GameController.Instance.player.plCharacter.level / 100f * baseDamage + baseDamage;

        base.Init();

        // myBaseAI is set here, so HitBy depends on Init having run first.
        myBaseAI = GetComponent<BaseAI>();

        if (isBoss)
        {
            GameController.Instance.hudManager.bossBar.ActiveBar();
        }
    }

    public override void HitBy(HitType type, Transform hitTransform)
    {
        // Every hit on an enemy advances the player's combo and tells the AI it was hit before the
        // base method spawns the hit effect.
        GameController.Instance.hudManager.playerHud.UpdateCombo();
        myBaseAI.Hitted();

        ScreenFx.Instance.FxShake(0.125f, 0.125f);
        AudioManager.instance.Play("BloodyHit");

        base.HitBy(type, hitTransform);
    }

    /// <summary>
    /// Overrides the base without calling it, so the base's four-coin drop is replaced by this
    /// class's GenerateLoot.
    /// </summary>
    public override void DoDead()
    {
        // SOUL EATER BONUS (when enemy is dead increase player energy)
        var bonus = UpgradesManager.Instance.CalculateTreeValue(
      UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.SoulEater));

        if(bonus > 0)
        {
            GameController.Instance.player.plCharacter.DoEnergy(bonus);
        }

        if(destroyFx != null)
        {
            Instantiate(destroyFx, new Vector3(transform.position.x, GameController.Instance.player.transform.position.y, transform.position.z) + Vector3.down * 1f, transform.rotation);
        }

        // PET APPLE BONUS (when enemy is dead increase player energy)
        if (GameController.Instance.player.plCharacter.myPetIA.CanDo("petAppleEnergy"))
        {
            GameController.Instance.player.plCharacter.DoEnergy(1);
        }

        // WEAPON UPGRADE EXPLODE BONUS
        var selectedUpgrade = UpgradesManager.Instance.GetSelectedWeaponUpgradeByType(GameController.Instance.player.plCharacter.currWeapon.weaponType);
        // When the wpShotgunAttackSpeed upgrade is selected for the player's current weapon, each
        // ally returned by GetNearestAllies(4) takes 2 damage. That damage goes through the full
        // DoDamage formula and can trigger their own DoDead.
        if(selectedUpgrade != null && selectedUpgrade.nameKey == "wpShotgunAttackSpeed")
        {
            BaseAI baseAi = GetComponent<BaseAI>();
            var enemies = baseAi.GetNearestAllies(4);

            foreach(var enemy in enemies)
            {
                enemy.DoDamage(2f);
            }
        }
        
        GameController.Instance.player.plCharacter.statsEnemiesDefeated += 1;

        if (isBoss)
        {
            GameController.Instance.hudManager.bossBar.DeactiveBar();
        }

        GenerateLoot();

        if (reportBack != null)
        {
            reportBack();
        }

        AudioManager.instance.Play("GoreExplosion");

        Destroy(gameObject);
    }

    /// <summary>
    /// Drops at most one of weapon, power, health or energy, plus an independent key roll and a
    /// rolled number of eyecoins worth 1 each, all at the player's height.
    /// </summary>
    public override void GenerateLoot()
    {
        PickupItem pickupItem = null;

        var luckValue = 0f;
        // Luck is 0.5 when Cockiness has any level, plus 1 with petBananaHealth, so up to 1.5;
        // every chance below is scaled by 1 + luck.
        if (UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Cockiness).currentLevel > 0)
        {
            luckValue = 0.5f;
        }

        if (GameController.Instance.player.plCharacter.myPetIA.CanDo("petBananaHealth"))
        {
            luckValue += 1f;
        }

        // Example: a newWeaponChance of 0.1 with luck 1.5 gives 0.25; a chance of 0 never rolls.
        var weaponLuckValue = newWeaponChance + (newWeaponChance * luckValue);
        if (weaponLuckValue > 0 && Random.value <= weaponLuckValue)
        {
            pickupItem = PickupDatabaseController.Instance.GetPickupitemFromTypeAndId(ItemType.weapon, Random.Range(1, 6));
        }

        var powerLuckValue = newPowerChance + (newPowerChance * luckValue);
        // The power roll runs after the weapon roll and replaces the weapon item when both
        // succeed.
        if (powerLuckValue > 0 && Random.value <= powerLuckValue)
        {
            pickupItem = PickupDatabaseController.Instance.GetPickupitemFromTypeAndId(ItemType.power, Random.Range(1, 6));
        }

        var healthLuckValue = healthChance + (healthChance * luckValue);
        var energyLuckValue = energyChance + (energyChance * luckValue);

        // Health and energy are tried only when no item dropped, and energy only when the health
        // roll fails.
        if (pickupItem != null)
        {
            Instantiate(pickupItem.gameObject, new Vector3(this.transform.position.x, GameController.Instance.player.transform.position.y, this.transform.position.z), Quaternion.identity);
        }
        else if (healthLuckValue > 0 && Random.value <= healthLuckValue)
        {
            ObjectPooler.Instance.SpawnFromPool("HealthContainer",
                 new Vector3(this.transform.position.x, GameController.Instance.player.transform.position.y, this.transform.position.z),
                 this.transform.rotation);
        }
        else if (energyLuckValue > 0 && Random.value <= energyLuckValue)
        {
            ObjectPooler.Instance.SpawnFromPool("EnergyContainer",
                 new Vector3(this.transform.position.x, GameController.Instance.player.transform.position.y, this.transform.position.z),
                 this.transform.rotation);
        }

        var keyLuckValue = keyChance + (keyChance * luckValue);
        if (keyLuckValue > 0 && Random.value <= keyLuckValue)
        {
            var key = ObjectPooler.Instance.SpawnFromPool("Key",
                 new Vector3(this.transform.position.x, GameController.Instance.player.transform.position.y, this.transform.position.z),
                 this.transform.rotation).GetComponent<PickupKey>();

            key.OnObjectSpawn();
        }

        // The integer upper bound is exclusive, hence the +1: min 2 and max 4 yield 2, 3 or 4.
        var eyecoinValue = Random.Range(minEyecoins, maxEyecoins + 1);
        if (maxEyecoins > 0)
        {
            eyecoinValue += UpgradesManager.Instance.CalculateTreeValue(
                            UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Pickpocket));
            if (GameController.Instance.player.plCharacter.myPetIA.selectedPet == PetType.Banana)
            {
                eyecoinValue = eyecoinValue + 1;
            }
        }

        for (int i = 0; i < eyecoinValue; i++)
        {
            var eyecoin = ObjectPooler.Instance.SpawnFromPool("EyecoinContainer",
                new Vector3(this.transform.position.x, GameController.Instance.player.transform.position.y, this.transform.position.z),
                this.transform.rotation).GetComponent<PickupEyecoin>();
            eyecoin.value = 1;
            eyecoin.OnObjectSpawn();
        }
    }

    #endregion Override methods

    #region Alteration states

    public void SetStunnedState(float duration)
    {
        // An active stun is not extended by a new one, and the avoidance roll can cancel the new
        // state.
        if (isStunned || !CanAlterateState())
            return;

        stunnedTime = Time.realtimeSinceStartup + duration;
        isStunned = true;
    }

    public void SetDizzyState(float duration, float speedPerc)
    {
        if (isDizzy || !CanAlterateState())
            return;

        dizzyTime = Time.realtimeSinceStartup + duration;
        dizzySpeedPerc = speedPerc;
        isDizzy = true;
    }
        
    public void SetBleedingState(float duration, float damage, bool infectious)
    {
        if (isBleeding || !CanAlterateState())
            return;

        // Non-infectious bleeding is marked as poison and infectious bleeding as burn, which
        // selects the visuals Update shows.
        if (!infectious)
        {
            this.isPoisoned = true;
        } else
        {
            this.isBurned = true;
        }

        bleedingTime = Time.realtimeSinceStartup + duration;
        bleedingDamage = damage;
        isInfectious = infectious;
        isBleeding = true;
    }

    private bool CanAlterateState()
    {
        bool canAlterate = true;

        // With a chance of 0.3, about three calls in ten return false; a chance of 0 never rolls.
        if (avoidAlteratedStatesChance > 0 && Random.value < avoidAlteratedStatesChance)
        {
            canAlterate = false;
        }

        return canAlterate;
    }

    #endregion Alteration states
}
