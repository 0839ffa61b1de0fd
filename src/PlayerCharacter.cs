/*
 * The player's version of Character. It reports every change of life, energy and currency to the
 * player HUD through GameController.Instance. It adds damage reduction by defense, a short
 * immunity after each hit, and a death that ends the run instead of removing the character. Stats
 * are base values plus upgrade-tree values, recomputed by ApplyUpgrades on Init and after loading.
 * Equipping a weapon or a power also switches which database items are active, so only the
 * equipped item of that type stays active.
 */
using UnityEngine;

public class PlayerCharacter : Character
{
    [Header("Player base attributes")]
    public float basePowerDamage;
    public float baseCritChance;
    public float baseCritMultiplier = 150;

    [Header("Items")]
    public IWeapon currWeapon;
    public IPower currPower;
    public FairyIA myPetIA;

    [Header("Currencies")]
    public int currEyecoins;
    public int currEyecoinsPremium;
    public int currKeys;

    [Header("Run stats")]
    public float statsPlaytime;
    public int statsEnemiesDefeated;
    public int statsEyecoinsEarned;

    [Header("To test")]
    [Tooltip("Cannot be damaged by enemies or trap")]
    public bool godmode = false;
    [HideInInspector]
    public bool isTutorial;

    [Tooltip("Seconds without damage after a hit")]
    public float immuneTime = 0.5f;
    /// <summary>
    /// This is the Time.time until which hits are ignored. It starts at 0, so the first hit always
    /// counts.
    /// </summary>
    private float immuneEndTime;

    private void Update()
    {
        // Play time only grows while the game state is inGame, so time spent in other states, such
        // as death, is not counted.
        if (GameController.Instance.currentGameState == GameStateType.inGame)
        {
            statsPlaytime += Time.deltaTime;
        }
    }

    #region Override methods

    public override void Init()
    {
        base.Init();
        // Upgrades are applied before life and energy are filled, so both start at the upgraded
        // maxima.
        ApplyUpgrades();

        currentHP = maxHP;
        currentEnergy = maxEnergy;
    }

    public override void DoDamage(float damage, bool trueDamage = false)
    {
        // A hit in godmode, after death or during immunity returns at once: no damage, HUD update,
        // flash or new immunity.
        if (godmode || isDead || Time.time < immuneEndTime)
            return;

        if (!trueDamage)
        {
            // Defense reduces damage by a ratio and the result is rounded up. For example, 30
            // damage at defense 50 gives ceil(3000 / 150) = 20. 1 damage at defense 1000 gives
            // ceil(0.09) = 1, so any positive hit still costs at least 1.
            damage = Mathf.Ceil(damage * 100f / (100f + defense));
        }

        base.DoDamage(damage, trueDamage);

        GameController.Instance.hudManager.playerHud.ChangeLife();
        ScreenFx.Instance.DamageFlash();
        GameController.Instance.player.states.Hitted();
        // Immunity starts after the hit lands. For example, a hit at time 10 with immuneTime 0.5
        // ignores further hits until 10.5.
        SetImmuneByHit();
    }

    public override void DoHealth(float health)
    {
        base.DoHealth(health);
        GameController.Instance.hudManager.playerHud.ChangeLife();
    }

    public override void DoEnergy(float energy)
    {
        base.DoEnergy(energy);
        GameController.Instance.hudManager.playerHud.ChangeEnergy();
    }

    public override void UseEnergy(float amount)
    {
        base.UseEnergy(amount);
        GameController.Instance.hudManager.playerHud.ChangeEnergy();
    }

    public override void RestoreEnergy(float amount)
    {
        base.RestoreEnergy(amount);
        GameController.Instance.hudManager.playerHud.ChangeEnergy();
    }

    // The player is not destroyed: the run ends on the game over screen
    public override void DoDead()
    {
        // base.DoDead is not called. Control is taken away and the game over menu is started
        // instead.
        GameController.Instance.player.canControl = false;
        GameController.Instance.currentGameState = GameStateType.inDeath;
        GameController.Instance.hudManager.gameoverMenu.StartGameoverMenu();
    }

    #endregion Override methods

    public void SetImmuneByHit()
    {
        immuneEndTime = Time.time + immuneTime;
    }

    public void ApplyUpgrades()
    {
        level = UpgradesManager.Instance.GetPlayerLevel();

        // Each stat is its base value plus the flat value of its tree branch.
        maxHP = baseMaxHP + TreeValue(TreeUpgradeType.Health);
        maxEnergy = baseMaxEnergy + TreeValue(TreeUpgradeType.Energy);
        defense = baseDefense + TreeValue(TreeUpgradeType.Defense);
        powerDamage = basePowerDamage + TreeValue(TreeUpgradeType.SkillPower);
        critChance = baseCritChance + TreeValue(TreeUpgradeType.CritChance);
        critMultiplier = baseCritMultiplier + TreeValue(TreeUpgradeType.CritDamage);

        // The object must also carry a StateManager.
        StateManager states = GetComponent<StateManager>();
        // Movement speed is a percentage bonus. For example, baseSpeed 5 with a tree value of 20
        // gives 5 + 5 * 20 / 100 = 6. Dividing by 100f keeps the fraction.
        states.finalSpeed = states.baseSpeed + states.baseSpeed * TreeValue(TreeUpgradeType.MovementSpeed) / 100f;
    }

    private int TreeValue(TreeUpgradeType type)
    {
        // Looks up the tree node of the given type and returns its value from UpgradesManager.
        return UpgradesManager.Instance.CalculateTreeValue(UpgradesManager.Instance.GetTreeUpgradeByType(type));
    }

    #region Currencies

    public int GetTotalEyecoins()
    {
        return currEyecoins + currEyecoinsPremium;
    }

    // A negative amount pays: normal eyecoins first, then premium ones
    public void AddEyecoins(int amount)
    {
        // Only positive amounts count toward statsEyecoinsEarned. Payments do not lower it.
        if (amount >= 0)
        {
            currEyecoins += amount;
            statsEyecoinsEarned += amount;
        }
        else if (currEyecoins + amount >= 0)
        {
            currEyecoins += amount;
        }
        else
        {
            // Takes the shortfall from premium coins. For example, 30 eyecoins and 10 premium
            // paying 40: 30 - 40 = -10, so premium becomes 10 - 10 = 0 and eyecoins become 0.
            currEyecoinsPremium += currEyecoins + amount;
            currEyecoins = 0;
            GameController.Instance.hudManager.playerHud.ChangeEyecoinsPremium();
        }

        // The eyecoin counter is refreshed in every branch. The premium counter is only refreshed
        // when premium coins changed.
        GameController.Instance.hudManager.playerHud.ChangeEyecoins();
    }

    public void AddEyecoinsPremium(int amount)
    {
        currEyecoinsPremium += amount;
        GameController.Instance.hudManager.playerHud.ChangeEyecoinsPremium();
    }

    public void AddKeys(int amount)
    {
        currKeys += amount;
        GameController.Instance.hudManager.playerHud.ChangeKeys();
    }

    #endregion Currencies

    #region Items

    public void SetWeapon(IWeapon weapon)
    {
        currWeapon = weapon;
        ShowOnly(ItemType.weapon, weapon);
    }

    public void SetPower(IPower power)
    {
        currPower = power;
        ShowOnly(ItemType.power, power);
    }

    public void UnsetPower()
    {
        // Passing null deactivates every power item, because no item equals null.
        SetPower(null);
    }

    // Only the current weapon (or power) of the database is active
    private void ShowOnly(ItemType type, IItem current)
    {
        // Items are matched by type and by reference. Every database item of that type is set
        // active or inactive, not just the old and new ones.
        foreach (IItem item in ItemDatabaseController.Instance.items)
        {
            if (item.type == type)
            {
                item.gameObject.SetActive(item == current);
            }
        }
    }

    public void SetItem(IItem item)
    {
        if (item.type == ItemType.weapon)
        {
            // Any item whose type is not weapon must be an IPower, or the cast throws.
            SetWeapon((IWeapon)item);
        }
        else
        {
            SetPower((IPower)item);
        }
    }

    public void SetPet(PetUpgrade pet)
    {
        myPetIA.SetPet(pet.type);
    }

    #endregion Items
}
