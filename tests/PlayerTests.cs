/*
 * Exercises the player in a level built by World.Level: movement, firing through the object pool,
 * target lock, camera follow, touch-button icons, guns, projectiles, pickups and powers. Scene
 * adds a BasicBullet pool. Item, Gun and Power create inactive items under the player with small
 * fixed stats: guns deal 5 damage at a 0.5 s rate, and powers cost 10 energy with a 5 s cooldown.
 * The expected numbers are derived from those stats. Equip steps the scene, writes upgrade-tree
 * levels through UpgradesManager, then hands over weapon and power. Use equips a power and
 * triggers it with Key0.
 */
using System;
using System.Linq;
using InControl;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void J31_DriveThePlayer()
    {
        Level level = Scene();
        BasicGun gun = Gun(level, 1, WeaponType.Revolver);
        HealthPower power = Power<HealthPower>(level, 1);
        Equip(level, gun, power);

        Host.Press("D");
        Host.Run(0.5f);
        Host.Release("D");
        Assert.InRange(level.player.transform.position.x, 4f, 6f);
        Assert.Equal(0f, level.player.transform.position.z, 3);

        Host.Press("Space");
        Host.Run(0.1f);
        Host.Release("Space");
        Assert.Single(level.pooler.GetComponentsInChildren<PersistenceBullet>());

        // Key0 uses the equipped heal power, which takes its cost of 10 from the starting 100
        // energy.
        World.Tap("Key0");
        Assert.Equal(90f, level.character.currentEnergy);

        // Left mouse fires toward the ground point under the cursor: seen from the camera, that point lies on the cursor's ray
        level.controller.cameraManager.transform.rotation = Quaternion.Euler(60, 0, 0);
        Transform camera = level.controller.mainCamera.transform;
        // Tan of 30 degrees is half of a 60 degree vertical view. The expected slopes map the
        // cursor to -1..1 across a 1920x1080 screen (hence 960, 540 and 16/9) and scale by it. For
        // (1600, 200) this gives x slope (1600/960 - 1) * 0.577 * 16/9 ≈ 0.684 and y slope
        // (200/540 - 1) * 0.577 ≈ -0.364. The centre (960, 540) gives 0 for both.
        float tan = (float)Math.Tan(Math.PI / 6);
        foreach (Vector3 cursor in new[] { new Vector3(960, 540, 0), new Vector3(1600, 200, 0) })
        {
            Host.mousePosition = cursor;
            Host.Press("Mouse0");
            Host.Step();
            Host.Release("Mouse0");
            Vector3 dir = level.player.states.fireDir;
            // Only the direction matters. The point one unit along fireDir from the player is
            // moved into camera space, where x/z and y/z are its slopes from the view axis.
            Vector3 seen = camera.InverseTransformPoint(level.player.transform.position + dir);
            Assert.Equal((cursor.x / 960 - 1) * tan * 16 / 9, seen.x / seen.z, 3);
            Assert.Equal((cursor.y / 540 - 1) * tan, seen.y / seen.z, 3);
        }

        World.Tap("Escape");
        Assert.Equal(GameStateType.inPause, level.controller.currentGameState);
        Assert.True(level.hud.pauseMenu.pauseMenuUI.activeSelf);
    }

    [Fact]
    public void J32_LockNearestEnemy()
    {
        Level level = Scene();
        EnemyCharacter near = World.Enemy<BaseAI>(new Vector3(0, 0, 3));
        // others[0] is farther than near (6 against 3). others[2] is nearer but loses its Enemy
        // tag below. others[1] at distance 1 is built with the extra arguments 10 and 0. Since
        // near must still win, neither nearer enemy qualifies.
        EnemyCharacter[] others = { World.Enemy<BaseAI>(new Vector3(6, 0, 0)), World.Enemy<BaseAI>(new Vector3(1, 0, 0), 10, 0), World.Enemy<BaseAI>(new Vector3(0, 0, 1)) };
        others[2].tag = "Untagged";
        Host.Step();
        TargetManager targets = level.player.targetManager;

        targets.LockTarget(true);
        Assert.True(targets.lockon);
        Assert.Same(near, targets.lockedTarget);

        // With near and others[0] moved out to x = 20, nothing is locked. The call turns lock-on
        // off and clears the target.
        near.transform.position = others[0].transform.position = new Vector3(20, 0, 0);
        targets.LockTarget(true);
        Assert.False(targets.lockon);
        Assert.Null(targets.lockedTarget);
    }

    [Fact]
    public void J33_CameraFollowsPlayer()
    {
        Level level = Scene();
        CameraManager camera = level.controller.cameraManager;
        camera.damp = 0.1f;
        Host.Step();

        level.player.transform.position = new Vector3(10, 0, 0);
        Host.Run(0.2f);
        Assert.Equal(0f, camera.offset.x, 3);
        Host.Run(1.8f);
        Assert.InRange(camera.transform.position.x, 9.5f, 10.5f);

        EnemyCharacter enemy = World.Enemy<BaseAI>(new Vector3(16, 0, 0));
        Host.Run(2f);
        Assert.Contains(enemy.transform, camera.targets);
        // With the enemy at x = 16 among the targets, the camera settles near the midpoint of 10
        // and 16, which is 13.
        Assert.InRange(camera.transform.position.x, 12.5f, 13.5f);

        World.Tap("Y");
        Host.Run(1f);
        Assert.True(camera.cameraIsometric);
        Assert.Equal(-3f, camera.offset.x, 3);

        camera.SetRain(true);
        Assert.True(camera.rainFX.activeSelf);
    }

    [Fact]
    public void J34_TouchButtonIcons()
    {
        Level level = Scene();
        ICWeaponModifier fire = World.Make<TouchButtonControl>("FireButton").gameObject.AddComponent<ICWeaponModifier>();
        ICPowerModifier power = World.Make<TouchButtonControl>("PowerButton").gameObject.AddComponent<ICPowerModifier>();
        // Each Icon call makes a separate sprite, so Assert.Same can tell which icon a button
        // shows.
        fire.revolver = Icon();
        fire.shotgun = Icon();
        power.empty = Icon();
        power.rain = Icon();
        BasicGun revolver = Gun(level, 1, WeaponType.Revolver);
        BasicGun shotgun = Gun(level, 2, WeaponType.Shotgun);
        AcidRainPower rain = Power<AcidRainPower>(level, 3);
        Equip(level, revolver);
        TouchSprite fireSprite = fire.GetComponent<TouchButtonControl>().button;
        TouchSprite powerSprite = power.GetComponent<TouchButtonControl>().button;
        Assert.Same(fire.revolver, fireSprite.IdleSprite);
        Assert.Same(power.empty, powerSprite.IdleSprite);

        level.character.SetWeapon(shotgun);
        level.character.SetPower(rain);
        // One step after switching to shotgun and rain swaps both idle sprites, and the fire
        // button's busy sprite follows too.
        Host.Step();
        Assert.Same(fire.shotgun, fireSprite.IdleSprite);
        Assert.Same(fire.shotgun, fireSprite.BusySprite);
        Assert.Same(power.rain, powerSprite.IdleSprite);
    }

    [Fact]
    public void J35_GunFiresPooledBullet()
    {
        Level level = Scene();
        BasicGun gun = Gun(level, 1, WeaponType.Revolver);
        // Damage level 2 and AttackSpeed level 5 are expected to turn the 5-damage gun into
        // 25-damage bullets. They should also cut the 0.5 s rate to between 0.2 and 0.3 s: a
        // second Fire at once and another after 0.2 s add nothing, but one after 0.3 s more does.
        Equip(level, gun, null, (TreeUpgradeType.Damage, 2), (TreeUpgradeType.AttackSpeed, 5));

        gun.Fire();
        gun.Fire();
        IBullet bullet = Assert.Single(level.pooler.GetComponentsInChildren<IBullet>());
        Assert.Equal(25f, bullet.damage);
        Assert.True(Host.Find("Shoot").GetComponent<AudioSource>().isPlaying);

        Host.Run(0.2f);
        gun.Fire();
        Assert.Single(level.pooler.GetComponentsInChildren<IBullet>());
        Host.Run(0.1f);
        gun.Fire();
        Assert.Equal(2, level.pooler.GetComponentsInChildren<IBullet>().Length);
    }

    [Fact]
    public void FireRateHasAFloor()
    {
        Level level = Scene();
        BasicGun uzi = Gun(level, 4, WeaponType.Uzi);
        BasicGun bazooka = Gun(level, 3, WeaponType.Bazooka);
        // With AttackSpeed level 5 applied to a 0.04 s rate, 0.025 s acts as the floor. The uzi
        // reaches it after one step equipped, the bazooka when it fires. The selected crit-chance
        // upgrade is expected to make the bazooka's bullet deal 2.5 instead of the gun's 5.
        uzi.rate = bazooka.rate = 0.04f;
        Equip(level, bazooka, null, (TreeUpgradeType.AttackSpeed, 5));
        level.upgrades.weaponUpgrades.Add(new WeaponUpgrade { nameKey = "wpBazookaCritChance", type = WeaponType.Bazooka, selected = true });
        level.character.SetWeapon(uzi);
        Host.Step();
        Assert.Equal(0.025f, uzi.rate);

        level.character.SetWeapon(bazooka);
        bazooka.Fire();
        Assert.Equal(0.025f, bazooka.rate);
        Assert.Equal(2.5f, Assert.Single(level.pooler.GetComponentsInChildren<IBullet>()).damage);
    }

    [Fact]
    public void J36_FlamethrowerBurnsOncePerRate()
    {
        Level level = Scene();
        FlamethrowerGun gun = Item<FlamethrowerGun>(level, 5);
        gun.weaponType = WeaponType.Flamethrower;
        gun.rate = 1f;
        GameObject flame = Host.UI("Flame");
        flame.transform.SetParent(gun.transform);
        flame.AddComponent<BoxCollider>();
        flame.AddComponent<MeshRenderer>();
        gun.flameBullet = flame.AddComponent<FlameBullet>();
        gun.flameBullet.damage = 20;
        gun.flameBullet.trueDamage = true;
        gun.bulletTagName = "Fireball";
        World.Pool(level.pooler, "Fireball", Bullet<PersistenceBullet>("Fireball"));
        Collider hit = World.Enemy<BaseAI>(new Vector3(0, 0, 2)).GetComponent<Collider>();
        Equip(level, gun);
        level.upgrades.weaponUpgrades.Add(new WeaponUpgrade { nameKey = "wpFlameThrowerAttackSpeed", type = WeaponType.Flamethrower, selected = true });

        gun.Fire();
        Assert.True(flame.GetComponent<Collider>().enabled);
        EnemyCharacter enemy = hit.GetComponent<EnemyCharacter>();
        // Entering burns once. A stay straight after, inside the same interval, must not burn
        // again.
        Host.Send(flame, "OnTriggerEnter", hit);
        float burn = 100f - enemy.currentHP;
        Assert.True(burn > 0f);
        Host.Send(flame, "OnTriggerStay", hit);
        Assert.Equal(100f - burn, enemy.currentHP);

        // The rate is 1 s, yet a stay 0.6 s later burns again, so the selected attack-speed
        // upgrade is expected to shorten the interval below that. At 1.1 s after firing, the
        // flame's collider is off.
        Host.Run(0.6f);
        Host.Send(flame, "OnTriggerStay", hit);
        Assert.Equal(100f - 2 * burn, enemy.currentHP, 3);
        Host.Run(0.5f);
        Assert.False(flame.GetComponent<Collider>().enabled);

        // Charged for 5 s, the player's flamethrower with the fireball upgrade also shoots a fireball; an enemy's does not
        FlamethrowerGun enemyGun = UnityEngine.Object.Instantiate(gun.gameObject).GetComponent<FlamethrowerGun>();
        // Instantiate copies the gun with its fireball setup, so retagging it Enemy is the only
        // difference. The 5.1 s wait passes the 5 s charge for both.
        enemyGun.tag = "Enemy";
        Host.Run(5.1f);
        enemyGun.Fire();
        Assert.Empty(level.pooler.GetComponentsInChildren<PersistenceBullet>());
        gun.Fire();
        Assert.Single(level.pooler.GetComponentsInChildren<PersistenceBullet>());
    }

    [Fact]
    public void J37_ProjectilesHitEnemies()
    {
        Level level = Scene();
        GameObject rocket = Bullet<ExplosionBullet>("Rocket");
        // The rocket's explosion comes from the Explosion pool, so both pools are filled before
        // the bazooka fires.
        rocket.GetComponent<ExplosionBullet>().explosionTagName = "Explosion";
        World.Pool(level.pooler, "Rocket", rocket);
        World.Pool(level.pooler, "Explosion", Bullet<PersistenceBullet>("Explosion"));
        BasicGun bazooka = Gun(level, 3, WeaponType.Bazooka, "Rocket");
        bazooka.damage = 20;
        PersistenceDamage area = World.Make<PersistenceDamage>("Headbutt");
        area.gameObject.AddComponent<BoxCollider>();
        area.damage = 20;
        EnemyCharacter enemy = World.Enemy<BaseAI>(new Vector3(0, 0, 3));
        Collider hit = enemy.GetComponent<Collider>();
        Equip(level, bazooka);

        bazooka.Fire();
        ExplosionBullet shot = Assert.Single(level.pooler.GetComponentsInChildren<ExplosionBullet>());
        Host.Send(shot.gameObject, "OnTriggerEnter", hit);
        Assert.False(shot.gameObject.activeSelf);
        float hitDamage = 100f - enemy.currentHP;
        Assert.True(hitDamage > 0f);

        PersistenceBullet blast = Assert.Single(level.pooler.GetComponentsInChildren<PersistenceBullet>());
        Host.Send(blast.gameObject, "OnTriggerEnter", hit);
        // The blast is entered twice, but the total loss is 2 * hitDamage: the rocket's hit plus
        // one blast hit of the same size. A repeat entry by the same collider is not counted
        // again.
        Host.Send(blast.gameObject, "OnTriggerEnter", hit);
        Assert.Equal(100f - 2 * hitDamage, enemy.currentHP, 3);
        Host.Run(3f);
        Assert.False(blast.gameObject.activeSelf);

        // The Headbutt area (also 20 damage) behaves the same after StartDamage: two entries add
        // only one more hitDamage.
        area.StartDamage();
        Host.Send(area.gameObject, "OnTriggerEnter", hit);
        Host.Send(area.gameObject, "OnTriggerEnter", hit);
        Assert.Equal(100f - 3 * hitDamage, enemy.currentHP, 3);

        // A shotgun shell with the close-range upgrade doubles its damage on each enemy beside the player, once
        level.upgrades.weaponUpgrades.Add(new WeaponUpgrade { nameKey = "wpShotgunAttackSpeed", type = WeaponType.Shotgun, selected = true });
        level.character.SetWeapon(Gun(level, 2, WeaponType.Shotgun));
        PersistenceBullet shell = World.Make<PersistenceBullet>("Shell");
        shell.tag = "Player";
        shell.damage = 20;
        EnemyCharacter[] near = { World.Enemy<BaseAI>(new Vector3(0.5f, 0, 0)), World.Enemy<BaseAI>(new Vector3(-0.5f, 0, 0)) };
        Host.Step();
        foreach (EnemyCharacter each in near)
            Host.Send(shell.gameObject, "OnTriggerEnter", each.GetComponent<Collider>());
        Assert.Equal(near[0].currentHP, near[1].currentHP, 3);
        Assert.True(near[0].currentHP < 100f);
    }

    [Fact]
    public void J38_PickUpWeaponAndPower()
    {
        Level level = Scene();
        BasicGun revolver = Gun(level, 1, WeaponType.Revolver);
        BasicGun shotgun = Gun(level, 2, WeaponType.Shotgun);
        HealthPower heal = Power<HealthPower>(level, 1);
        PickupItem weaponPickup = World.Make<PickupItem>("WeaponPickup");
        weaponPickup.id = 2;
        PickupItem powerPickup = World.Make<PickupItem>("PowerPickup");
        powerPickup.type = ItemType.power;
        powerPickup.id = 1;
        Equip(level, revolver);

        Collider player = level.player.GetComponent<Collider>();
        // Entering each pickup with the player's collider equips the item with the matching id. Id
        // 2 is the shotgun, and for the power-typed pickup id 1 is the heal. The old weapon is
        // then deactivated and the weapon pickup is gone from the scene.
        Host.Send(weaponPickup.gameObject, "OnTriggerEnter", player);
        Host.Send(powerPickup.gameObject, "OnTriggerEnter", player);
        Host.Step();
        Assert.Same(shotgun, level.character.currWeapon);
        Assert.True(shotgun.gameObject.activeSelf);
        Assert.False(revolver.gameObject.activeSelf);
        Assert.Same(heal, level.character.currPower);
        Assert.Null(Host.Find("WeaponPickup"));
    }

    [Fact]
    public void J39_UsePowers()
    {
        Level level = Scene();
        PlayerCharacter character = level.character;
        HealthPower heal = Power<HealthPower>(level, 1);
        heal.tickTime = 1f;
        BatsPower bats = Power<BatsPower>(level, 2);
        BatGang gang = World.Prefab<BatGang>("BatGang");
        gang.bats = new[] { World.Make<Bat>("Bat", gang.transform) };
        gang.bats[0].gameObject.SetActive(false);
        bats.BatGangPrefab = gang.gameObject;
        bats.batTime = 5f;
        AcidRainPower rain = Power<AcidRainPower>(level, 3);
        rain.tickNumber = 3;
        rain.tickTime = 0.5f;
        BlackFirePower fire = Power<BlackFirePower>(level, 4);
        fire.fireTime = 1f;
        fire.BlackFireColumnPrefab = Host.Prefab("BlackFire");
        fire.BlackFireColumnPrefab.AddComponent<BoxCollider>();
        fire.BlackFireColumnPrefab.AddComponent<MeshRenderer>();
        fire.BlackFireColumnPrefab.AddComponent<FlameBullet>();
        DashPower dash = Power<DashPower>(level, 5);
        dash.gameObject.AddComponent<TrailRenderer>();
        dash.speed = 20f;
        dash.cooldown = 0.5f;
        EnemyCharacter enemy = World.Enemy<BaseAI>(new Vector3(5, 0, 0));
        Equip(level, Gun(level, 1, WeaponType.Revolver));

        // Heal is expected to restore 10 HP at once, taking 50 to 60.
        character.currentHP = 50;
        Use(level, heal);
        Assert.Equal(60f, character.currentHP);

        Use(level, bats);
        Bat bat = Host.Find("BatGang(Clone)").GetComponent<BatGang>().bats[0];
        Assert.True(bat.gameObject.activeSelf);
        // a launched bat flies at the player
        bat.transform.position = level.player.transform.position + new Vector3(3, 0, 4);
        bat.Launch();
        Host.Run(0.5f);
        Assert.Equal(2f, Vector3.Distance(bat.transform.position, level.player.transform.position), 1);

        Use(level, rain);
        Assert.True(level.controller.cameraManager.rainFX.activeSelf);
        // The first tick lands at once. With 3 ticks 0.5 s apart, after 1.5 s the enemy has lost
        // exactly three ticks and the rain effect is off.
        float tick = 100f - enemy.currentHP;
        Assert.True(tick > 0f);
        Host.Run(1.5f);
        Assert.Equal(100f - 3 * tick, enemy.currentHP, 3);
        Assert.False(level.controller.cameraManager.rainFX.activeSelf);
        // a second rain of a single tick ends as well
        rain.tickNumber = 1;
        // 1.5 s plus 3.5 s makes 5 s since the first rain, matching the power's 5 s cooldown, so
        // the second rain can start.
        Host.Run(3.5f);
        Use(level, rain);
        Host.Step();
        Assert.False(level.controller.cameraManager.rainFX.activeSelf);
        Assert.True(level.player.states.canActions);

        Use(level, fire);
        FlameBullet column = Host.Find("BlackFire(Clone)").GetComponent<FlameBullet>();
        Assert.Equal(20f, column.damage);
        Assert.Equal(4f, column.transform.position.x, 3);

        // Holding D while dashing carries the player along +x. Godmode lasts during the dash and
        // is off 1.2 s after it starts.
        Host.Press("D");
        Use(level, dash);
        Assert.True(character.godmode);
        Host.Run(0.2f);
        Host.Release("D");
        Assert.True(level.player.transform.position.x > 3f);
        Host.Run(1f);
        Assert.False(character.godmode);
        // Six uses at 10 energy each (heal, bats, rain twice, black fire, dash) leave 40 of the
        // starting 100.
        Assert.Equal(40f, character.currentEnergy);
    }

    [Fact]
    public void PowersSpendEnergyAndCoolDown()
    {
        Level level = Scene();
        HealthPower heal = Power<HealthPower>(level, 1);
        heal.cost = 40;
        heal.cooldown = 2;
        // Cooldown level 5 is expected to cut the 2 s cooldown to between 0.5 and 1.1 s. The tap
        // at 0.5 s spends nothing, and the tap at 1.1 s spends 40 again, so the fill goes 0.6 then
        // 0.2.
        Equip(level, Gun(level, 1, WeaponType.Revolver), heal, (TreeUpgradeType.Cooldown, 5));

        World.Tap("Key0");
        Assert.Equal(0.6f, level.hud.playerHud.energyFillFront.fillAmount, 3);
        Host.Run(0.5f);
        World.Tap("Key0");
        Assert.Equal(0.6f, level.hud.playerHud.energyFillFront.fillAmount, 3);
        Host.Run(0.6f);
        World.Tap("Key0");
        Assert.Equal(0.2f, level.hud.playerHud.energyFillFront.fillAmount, 3);

        Host.Run(1.1f);
        // With 20 energy left, the 40-cost power is refused. Energy stays 20, and a pooled float
        // text shows the noEnergy translation.
        World.Tap("Key0");
        Assert.Equal(20f, level.character.currentEnergy);
        string noEnergy = LanguageManager.Instance.GetTextValue("noEnergy");
        Assert.Contains(level.pooler.GetComponentsInChildren<InGameFloatText>(), text => text.myText.text == noEnergy);
    }

    [Fact]
    public void J43_CollectPickups()
    {
        Level level = Scene();
        Host.Step();
        PlayerCharacter character = level.character;
        character.currentHP = 50;
        character.currentEnergy = 50;
        Spawn<PickupEyecoin>("EyecoinContainer").value = 3;
        Spawn<PickupEyecoinPremium>("EyecoinContainerPremium").value = 2;
        Spawn<PickupKey>("Key").value = 1;
        Spawn<PickupHealth>("HealthContainer");
        Spawn<PickupEnergy>("EnergyContainer");
        Host.Run(1.1f);

        // Every pooled Rigidbody here is a pickup, so sending the player's collider into each
        // collects them all.
        foreach (Rigidbody pickup in level.pooler.GetComponentsInChildren<Rigidbody>())
            Host.Send(pickup.gameObject, "OnTriggerEnter", level.player.GetComponent<Collider>());
        // The HUD must count the values set on spawn: 3 coins, 2 premium, and 1 soul from the key.
        // Health and energy each rise from 50 by 25, to 75.
        Host.Run(1.2f);
        PlayerHud hud = level.hud.playerHud;
        Assert.Equal("3", hud.eyecoinsText.text);
        Assert.Equal("2", hud.eyecoinsPremiumText.text);
        Assert.Equal("1", hud.soulsText.text);
        Assert.Equal(75f, character.currentHP);
        Assert.Equal(0.75f, hud.energyFillFront.fillAmount, 3);
        Assert.Empty(level.pooler.GetComponentsInChildren<Rigidbody>());
    }

    [Fact]
    public void J49_PoolGrowsAndTakesBack()
    {
        ObjectPooler pooler = null;
        Host.Build(() =>
        {
            pooler = World.Make<ObjectPooler>("ObjectPooler");
            World.Pool(pooler, "Bullet", World.Prefab<IBullet>("Bullet").gameObject);
        });
        Host.Step();

        // Three spawns must give three different active objects. A tag with no pool returns null
        // rather than throwing.
        GameObject[] shots = Enumerable.Range(0, 3).Select(i => pooler.SpawnFromPool("Bullet", Vector3.zero, Quaternion.identity)).ToArray();
        Assert.Equal(3, shots.Distinct().Count());
        Assert.All(shots, shot => Assert.True(shot.activeSelf));
        Assert.Null(pooler.SpawnFromPool("Missing", Vector3.zero, Quaternion.identity));

        // A returned object is deactivated and is the one handed out by the next spawn, moved to
        // the requested position.
        pooler.EnqueueToPool("Bullet", shots[1]);
        Assert.False(shots[1].activeSelf);
        GameObject again = pooler.SpawnFromPool("Bullet", new Vector3(1, 2, 3), Quaternion.identity);
        Assert.Same(shots[1], again);
        Assert.Equal(new Vector3(1, 2, 3), again.transform.position);
    }

    // The player scene with a bullet pool
    static Level Scene()
    {
        Level level = World.Level();
        World.Pool(level.pooler, "BasicBullet", Bullet<PersistenceBullet>("BasicBullet"));
        return level;
    }

    static T Item<T>(Level level, int id) where T : IItem
    {
        // Each item is a child of the player, starts inactive and is added to the level's item
        // list. J38 expects only the equipped weapon to become active.
        T item = World.Make<T>(typeof(T).Name, level.player.transform);
        item.id = id;
        // IWeapon items get the weapon type and every other item gets power, so Power<T> needs no
        // extra setup.
        item.type = item is IWeapon ? ItemType.weapon : ItemType.power;
        item.tag = "Player";
        item.gameObject.SetActive(false);
        level.items.items.Add(item);
        return item;
    }

    static BasicGun Gun(Level level, int id, WeaponType type, string pool = "BasicBullet")
    {
        BasicGun gun = Item<BasicGun>(level, id);
        gun.weaponType = type;
        gun.damage = 5;
        gun.rate = 0.5f;
        gun.speed = 10;
        gun.bulletTagName = pool;
        return gun;
    }

    static T Power<T>(Level level, int id) where T : IPower
    {
        T power = Item<T>(level, id);
        power.cost = 10;
        power.cooldown = 5;
        return power;
    }

    static GameObject Bullet<T>(string name) where T : IBullet
    {
        T bullet = World.Prefab<T>(name);
        // Test bullets get a lifetime of 1, a Rigidbody and a BoxCollider. J37 expects a blast
        // made this way to be inactive after 3 s.
        bullet.lifeTime = 1;
        bullet.gameObject.AddComponent<Rigidbody>();
        bullet.gameObject.AddComponent<BoxCollider>();
        return bullet.gameObject;
    }

    // Starts the scene, sets the tree levels the save would give, then hands the player its items
    static void Equip(Level level, IWeapon weapon, IPower power = null, params (TreeUpgradeType type, int level)[] tree)
    {
        // Tree levels are written after this first step and before SetWeapon, so the weapon is
        // handed over with them in place. The last step runs one frame with the new items.
        Host.Step();
        foreach (var upgrade in tree)
            UpgradesManager.Instance.GetTreeUpgradeByType(upgrade.type).currentLevel = upgrade.level;
        level.character.SetWeapon(weapon);
        if (power != null)
            level.character.SetPower(power);
        Host.Step();
    }

    static void Use(Level level, IPower power)
    {
        // Key0 is the power key, as J31 shows. The step between lets the newly set power take
        // effect before the tap.
        level.character.SetPower(power);
        Host.Step();
        World.Tap("Key0");
    }

    static T Spawn<T>(string tag) where T : Component
    {
        // Takes from the pool singleton at the fixed point (1, 0, 1). Since SpawnFromPool returns
        // null for an unknown tag, such a tag makes GetComponent throw here.
        return ObjectPooler.Instance.SpawnFromPool(tag, new Vector3(1, 0, 1), Quaternion.identity).GetComponent<T>();
    }

    static Sprite Icon()
    {
        // A new 1x1 texture per call makes each sprite a distinct object for the reference checks
        // in J34.
        return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
    }
}
