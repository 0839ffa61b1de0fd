/*
 * Integration tests of combat, pets, loot, HUD, screen effects, menus, dialogue, cheats and online
 * placement. Each test builds a scene through World, drives frames and key input through Host,
 * then checks the resulting state. Arena adds a fireball pool, an equipped revolver and a pet on
 * top of World.Level. Shoot lands a hit by sending OnTriggerEnter straight to an enemy. Time moves
 * only through Host.Step, which is one frame, and Host.Run, which is a span of seconds, so those
 * calls set the timing of every assert. Load, from GameTest, supplies the saved data for checks
 * that totals were written as well as shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class CombatTests : GameTest
{
    /// <summary>
    /// Records the callbacks a dialogue sends to the caller object it was given. The methods are
    /// private, so they can only be reached as named messages.
    /// </summary>
    class Listener : MonoBehaviour
    {
        /// <summary>
        /// Counts DialogueEnded arrivals. It stays 0 when a confirm dialogue ends through an
        /// answer.
        /// </summary>
        public int ended;
        /// <summary>
        /// Holds confirm answers in the order they arrive, so a test can check there was exactly
        /// one and what it was.
        /// </summary>
        public List<bool> confirmed = new List<bool>();

        void DialogueEnded()
        {
            ended++;
        }

        void ConfirmSelected(bool yes)
        {
            confirmed.Add(yes);
        }
    }

    // The level with what its scene also holds: a fireball pool, a revolver in hand and the Apple pet
    static Level Arena()
    {
        Level level = World.Level();
        // The pool must use the FireballBullet key, because J40 reads poolDictionary with that key
        // to count idle fireballs.
        World.Pool(level.pooler, "FireballBullet", World.Prefab<IBullet>("FireballBullet").gameObject);
        BasicGun gun = World.Make<BasicGun>("Revolver", level.player.transform);
        // J54 passes this id to cheats.SetWeapon and expects the revolver pane to appear.
        gun.id = 1;
        level.items.items.Add(gun);
        Host.Step();
        level.character.SetWeapon(gun);
        // Every test that uses Arena starts with petApple set, and J40 switches the pet
        // afterwards.
        level.character.SetPet(level.upgrades.GetPetUpgradeByKey("petApple"));
        return level;
    }

    // A player's bullet reaching the enemy
    static void Shoot(EnemyCharacter enemy, float damage)
    {
        PersistenceBullet bullet = World.Make<PersistenceBullet>("Bullet");
        // The Player tag marks the bullet as the player's. The hit is delivered at once through
        // the trigger message, without moving the bullet.
        bullet.tag = "Player";
        bullet.damage = damage;
        Host.Send(bullet.gameObject, "OnTriggerEnter", enemy.GetComponent<Collider>());
    }

    static int Active<T>(Level level) where T : Component
    {
        // Spawned pickups sit under the pooler, so this count works as a drop count for the loot
        // checks.
        return level.pooler.GetComponentsInChildren<T>().Length;
    }

    [Fact]
    public void J40_PetFollowsWithSkinAndFiresFireballs()
    {
        Level level = Arena();
        FairyIA pet = level.character.myPetIA;
        // A parrot skin is registered and selected before the pet changes, so the test expects the
        // red parrot model to show instead of the cherry one.
        SkinData parrot = new SkinData { nameKey = "petParrot", skinType = SkinType.Pet };
        level.upgrades.skins.Add(parrot);
        level.upgrades.SetSkin(parrot);
        level.upgrades.petUpgrades.Add(new PetUpgrade { nameKey = "petCherryHealth", type = PetType.Cherry, selected = true });
        // The pet starts at z -10 with the enemy at z -6, 4 units in front of it.
        pet.transform.position = new Vector3(0, 0, -10);
        World.Enemy<DummyAI>(new Vector3(0, 0, -6), 40);

        level.character.SetPet(level.upgrades.GetPetUpgradeByKey("petCherry"));
        Assert.True(pet.ParrotSkinRed.activeSelf);
        Assert.False(pet.Cherry.activeSelf);
        // This queue holds the idle fireballs, and a shot takes one out. One is still idle at 4.5
        // s and none remain by 5.5 s, which places the first shot between those times.
        Queue<GameObject> fireballs = level.pooler.poolDictionary["FireballBullet"];
        Host.Step();
        Assert.Single(fireballs);
        Host.Run(0.5f);
        // Within half a second the pet has followed to within 7 units of the player and flies at
        // height 0.5.
        Assert.InRange(Vector3.Distance(pet.transform.position, level.player.transform.position), 0f, 7f);
        Assert.Equal(0.5f, pet.transform.position.y, 3);
        Host.Run(4f);
        Assert.Single(fireballs);
        Host.Run(1f);
        Assert.Empty(fireballs);
    }

    [Fact]
    public void J41_EnemyScaledHitKilledAndLooted()
    {
        // The save is written before the level exists, so the level built next reads these Dash
        // and Range levels. The enemy made afterwards is expected to carry 110 max HP and 44
        // defense.
        PersistenceController save = new PersistenceController();
        save.saveData.upgrades.Add(new SavedUpgrade("Dash", 5));
        save.saveData.upgrades.Add(new SavedUpgrade("Range", 5));
        save.AutoSave();
        Level level = Arena();
        int reported = 0;
        EnemyCharacter enemy = World.Enemy<SillyChaseAI>(new Vector3(0, 0, 8), 40);
        // Equal minimum and maximum fix the drop at exactly 2 eyecoins, which
        // Active<PickupEyecoin> then counts.
        enemy.minEyecoins = 2;
        enemy.maxEyecoins = 2;
        enemy.reportBack = () => reported++;
        Host.Step();
        Assert.Equal(110f, enemy.maxHP, 3);
        Assert.Equal(44f, enemy.defense, 3);

        Shoot(enemy, 50);
        // The expected 104 is 110 less 6, and 6 is the 50 hit less the 44 defense.
        Assert.Equal(104f, enemy.currentHP, 3);
        // 5000 is far above any HP in these tests, so this shot kills. The kill must count once,
        // report back once, drop both coins and play GoreExplosion.
        Shoot(enemy, 5000);
        Assert.Equal(1, level.character.statsEnemiesDefeated);
        Assert.Equal(1, reported);
        Assert.Equal(2, Active<PickupEyecoin>(level));
        Assert.True(AudioManager.instance.sounds.Find(s => s.name == "GoreExplosion").isPlaying);
        // The enemy object compares equal to null only after one more frame, not at the moment of
        // the kill.
        Host.Step();
        Assert.True(enemy == null);
    }

    [Fact]
    public void J42_SillyChaseAIChasesAndDiesOnContact()
    {
        Level level = Arena();
        EnemyCharacter zombie = World.Enemy<SillyChaseAI>(new Vector3(0, 0, 10), 40);
        // With startAnimation on, the zombie begins with its collider off. After 3 s the collider
        // is on and the zombie has moved from z 10 toward the player.
        zombie.GetComponent<BaseAI>().startAnimation = true;
        Host.Step();
        Assert.False(zombie.GetComponent<Collider>().enabled);
        Host.Run(3f);
        Assert.True(zombie.GetComponent<Collider>().enabled);
        Assert.InRange(zombie.transform.position.z, -10f, 9f);

        // Touching the player both kills the zombie and costs the player HP. The contact kill
        // counts as a defeated enemy just as a bullet kill does.
        Host.Collide(zombie.gameObject, level.player.gameObject, zombie.transform.position);
        Assert.True(zombie.isDead);
        Assert.Equal(95f, level.character.currentHP, 3);
        Assert.Equal(1, level.character.statsEnemiesDefeated);
    }

    [Fact]
    public void J42_PeachassTreeChangesPhaseOnHealth()
    {
        Level level = Arena();
        EnemyCharacter boss = World.Enemy<PeachassTreeAI>(new Vector3(0, 0, 10), 40);
        boss.isBoss = true;
        PeachassTreeAI ai = boss.GetComponent<PeachassTreeAI>();
        ai.rate = 100;
        ai.minionRate = 100;
        PeachassTreeAIEvents events = World.Make<PeachassTreeAIEvents>("Model", boss.transform);
        events.aiController = ai;
        Host.Step();

        // The numbers fit a maximum of 100. The first 30 leaves 70 and switches to phase 1. The
        // second 30, sent before AngryOver, changes nothing. After AngryOver the third leaves 40,
        // which gives phase 2 and a bar at 40/100 = 0.4.
        boss.DoDamage(30, true);
        Host.Step();
        Assert.Equal(1, ai.currState);
        boss.DoDamage(30, true);
        Assert.Equal(70f, boss.currentHP, 3);
        Host.Send(events.gameObject, "AngryOver");
        boss.DoDamage(30, true);
        Host.Run(0.5f);
        Assert.Equal(2, ai.currState);
        Assert.Equal(0.4f, level.hud.bossBar.lifeBar.fillAmount, 3);
    }

    [Fact]
    public void J46_PlayerHudShowsLifeEnergyEyecoinsAndCombo()
    {
        Level level = Arena();
        PlayerHud hud = level.hud.playerHud;
        EnemyCharacter enemy = World.Enemy<SillyChaseAI>(new Vector3(0, 0, 8), 40);
        Host.Step();

        // With maxima of 100, 20 damage and 40 energy give front fills of 0.8 and 0.6 at once.
        level.character.DoDamage(20, true);
        level.character.UseEnergy(40);
        level.character.AddEyecoins(30);
        Assert.Equal(0.8f, hud.lifeFillFront.fillAmount, 3);
        Assert.Equal(0.6f, hud.energyFillFront.fillAmount, 3);
        // The eyecoin text and the temp life bar lag behind. At 0.5 s the text is partway and the
        // bar still full, and by 2.1 s they read 30 and 0.8.
        Host.Run(0.5f);
        Assert.InRange(int.Parse(hud.eyecoinsText.text), 1, 29);
        Assert.Equal(1f, hud.lifeFillTemp.fillAmount, 3);
        Host.Run(1.6f);
        Assert.Equal("30", hud.eyecoinsText.text);
        Assert.Equal(0.8f, hud.lifeFillTemp.fillAmount, 3);

        // Three quick hits of 1 leave the enemy alive and show Combo x 3. Four seconds without
        // hits reset the count and fade the text to alpha 0.
        Shoot(enemy, 1);
        Shoot(enemy, 1);
        Shoot(enemy, 1);
        Assert.Equal("Combo x 3", hud.comboText.text);
        Host.Run(4f);
        Assert.Equal(0, hud.comboNb);
        Assert.Equal(0f, hud.comboText.color.a, 3);
    }

    [Fact]
    public void J48_ScreenFadesFlashAndShake()
    {
        Level level = Arena();
        UnityEngine.UI.Image panel = level.hud.fadePanel;
        ScreenFx.Instance.FadeIn(1f, Color.black);
        Host.Run(0.5f);
        // A range is checked here rather than an exact value, so a frame that does not land on the
        // midpoint still passes.
        Assert.InRange(panel.color.a, 0.1f, 0.95f);
        Host.Run(0.6f);
        Assert.Equal(1f, panel.color.a, 3);
        ScreenFx.Instance.FadeOut(0.5f, Color.red);
        Host.Run(0.6f);
        Assert.Equal(0f, panel.color.a, 3);
        Assert.False(panel.enabled);
        // FadeTo is expected to end at its last argument, 0.6, and to leave the panel on, unlike
        // FadeOut.
        ScreenFx.Instance.FadeTo(0.5f, Color.black, 0.2f, 0.6f);
        Host.Run(0.6f);
        Assert.Equal(0.6f, panel.color.a, 3);
        Assert.True(panel.enabled);

        // A 50 hit flashes damageBg, which reads alpha 0.5 half a second later and 0 after 1.1 s.
        level.character.DoDamage(50, true);
        Host.Run(0.5f);
        Assert.Equal(0.5f, level.hud.damageBg.color.a, 2);
        Host.Run(0.6f);
        Assert.Equal(0f, level.hud.damageBg.color.a, 2);

        // The shake moves the camera's parent, not the camera itself. After 0.6 s the rig is back
        // at its start to three decimals.
        Transform rig = level.controller.mainCamera.transform.parent;
        Vector3 start = rig.position;
        ScreenFx.Instance.FxShake(0.5f, 1f);
        Host.Run(0.1f);
        Assert.NotEqual(start, rig.position);
        Host.Run(0.5f);
        Assert.Equal(0f, Vector3.Distance(start, rig.position), 3);
    }

    [Fact]
    public void J51_LethalHitShowsGameOverAndSavesTotals()
    {
        Level level = Arena();
        // The Underworld scene is registered so that the menu has a scene to load.
        Host.AddScene("Underworld", 2, () => { });
        // Lap 3 and world 2 are set so that the reset to 1 on death can be seen in the save.
        level.controller.persistenceController.saveData.lap = 3;
        level.controller.persistenceController.saveData.world = 2;
        EnemyCharacter enemy = World.Enemy<SillyChaseAI>(new Vector3(0, 0, 8), 40);
        // Two seconds pass before the death, and the menu shows them as 00:02.
        Host.Run(2f);
        // One kill and 40 eyecoins are the totals the menu and the save must both carry.
        Shoot(enemy, 5000);
        level.character.AddEyecoins(40);

        level.character.DoDamage(1000);
        Assert.Equal(GameStateType.inDeath, level.controller.currentGameState);
        GameOverMenu menu = level.hud.gameoverMenu;
        Assert.True(menu.gameoverMenuUI.activeSelf);
        Assert.Equal("00:02", menu.playTimeText.text);
        Assert.Equal("1", menu.enemiesDefeatedText.text);
        Assert.Equal("40", menu.eyecoinsEarnedText.text);
        // Checking the saved data, not just the labels, shows the totals and the reset were
        // written out.
        SaveData saved = Load();
        Assert.Equal(1, saved.nbDied);
        Assert.Equal(1, saved.totalEnemiesDefeated);
        Assert.Equal(40, saved.totalEyecoins);
        Assert.Equal(1, saved.lap);
        Assert.Equal(1, saved.world);

        // The scene changes only after a delay: it has not changed after 1 s and has changed after
        // 1.5 s.
        menu.GoToMainMenu();
        Host.Run(1f);
        Assert.NotEqual("Underworld", Host.scene);
        Host.Run(0.5f);
        Assert.Equal("Underworld", Host.scene);
    }

    [Fact]
    public void J52_GameCompletedGoesToMainMenu()
    {
        Level level = Arena();
        Host.AddScene("MainMenu", 1, () => { });
        level.controller.persistenceController.saveData.lap = 3;
        level.controller.persistenceController.saveData.world = 2;
        // Starting the menu takes control away, resets lap and world to 1 in the save at once, and
        // changes scene between 5 and 6.5 s.
        level.hud.gameCompletedMenu.StartGameCompletedMenu();
        Assert.False(level.player.canControl);
        Assert.True(level.hud.gameCompletedMenu.gameCompletedMenuUI.activeSelf);
        SaveData saved = Load();
        Assert.Equal(1, saved.lap);
        Assert.Equal(1, saved.world);
        Host.Run(5f);
        Assert.NotEqual("MainMenu", Host.scene);
        Host.Run(1.5f);
        Assert.Equal("MainMenu", Host.scene);
    }

    [Fact]
    public void J53_DialogueThenConfirm()
    {
        Level level = World.Level();
        Host.Step();
        DialogueManager dialogue = level.hud.dialogManager;
        Listener caller = Host.UI("Caller").AddComponent<Listener>();

        // The name and the sentences are keys. The texts checked below, such as Cemetery, come
        // from them.
        dialogue.StartDialogue(new Dialogue { name = "cementery", sentences = new[] { "rewardFound", "checkUnderworld" } }, caller.gameObject);
        Assert.Equal(GameStateType.inDialog, level.controller.currentGameState);
        Host.Run(1f);
        Assert.Equal("Cemetery", dialogue.nameText.text);
        Assert.Equal("You have found #!", dialogue.dialogueText.text);
        dialogue.DisplayNextSentence();
        Host.Run(1f);
        Assert.Equal("Check it out back in the Underworld.", dialogue.dialogueText.text);
        // Going past the last sentence ends the dialogue. DialogueEnded reaches the caller once
        // and the game state returns to inGame.
        dialogue.DisplayNextSentence();
        Assert.Equal(1, caller.ended);
        Assert.Equal(GameStateType.inGame, level.controller.currentGameState);

        dialogue.StartDialogueConfirm(new Dialogue { name = "cementery", sentences = new[] { "killemhalAltEntry" } }, false, caller.gameObject);
        Host.Run(2f);
        Assert.True(dialogue.confirmBlock.gameObject.activeSelf);
        // Answering sends ConfirmSelected once with the answer, hides the confirm block and
        // returns the game to play.
        dialogue.ConfirmSelectOption(true);
        Host.Run(0.6f);
        Assert.Equal(new[] { true }, caller.confirmed);
        Assert.False(dialogue.confirmBlock.gameObject.activeSelf);
        Assert.Equal(GameStateType.inGame, level.controller.currentGameState);
    }

    [Fact]
    public void J54_CheatPanelHandlers()
    {
        Level level = Arena();
        CheatsController cheats = World.Make<CheatsController>("Cheats", level.hud.transform);
        HealthPower power = World.Make<HealthPower>("HealthPower", level.player.transform);
        power.type = ItemType.power;
        power.id = 1;
        level.items.items.Add(power);
        Host.Step();

        // Holding Z, X and C together opens the cheat panel on the next frame and pauses time.
        Host.Press("Z");
        Host.Press("X");
        Host.Press("C");
        Host.Step();
        Assert.True(cheats.content.activeSelf);
        Assert.Equal(0f, Time.timeScale);

        cheats.SetGodModeOn();
        cheats.AddEyecoins(100);
        // The ids match the revolver from Arena and the power made above.
        cheats.SetWeapon(1);
        cheats.SetPower(1);
        cheats.SetPet("petBlueberry");
        Assert.True(level.character.godmode);
        Assert.Equal(100, level.character.currEyecoins);
        Assert.True(cheats.paneSkillRevolver.activeSelf);
        Assert.Same(power, level.character.currPower);
        Assert.Equal(PetType.Blueberry, level.character.myPetIA.selectedPet);
        Assert.True(level.character.myPetIA.Blueberry.activeSelf);
        Assert.True(cheats.paneSkillBlue.activeSelf);

        // C is released and pressed again while Z and X stay held, which closes the panel and
        // restores a time scale of 1.
        Host.Release("C");
        Host.Step();
        Host.Press("C");
        Host.Step();
        Assert.False(cheats.content.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void J58_OnlineLocalPlayerIsPlaced()
    {
        Level level = World.Level();
        OnlinePlayerManager online = level.player.gameObject.AddComponent<OnlinePlayerManager>();
        // local starts false so the assert can show that OnStartLocalPlayer sets it.
        level.player.local = false;
        online.isLocalPlayer = true;
        online.OnStartLocalPlayer();
        // This position is overridden within a frame to (0, 1, 0), while the remote player keeps
        // its own position.
        level.player.transform.position = new Vector3(4, 0, 4);
        OnlinePlayerManager remote = World.Make<OnlinePlayerManager>("Remote");
        remote.transform.position = new Vector3(2, 0, 2);
        Host.Step();
        Assert.True(level.player.local);
        Assert.Equal(new Vector3(0, 1, 0), level.player.transform.position);
        Assert.Equal(new Vector3(2, 0, 2), remote.transform.position);
    }

    [Fact]
    public void Rules_DamageToPlayer()
    {
        Level level = Arena();
        PlayerCharacter player = level.character;
        player.DoDamage(50);
        Assert.Equal(54f, player.currentHP, 3);
        // A second hit straight after the first is ignored. Waiting 0.6 s before the godmode hit
        // ensures that godmode, not that short window, is what blocks it.
        player.DoDamage(50);
        Assert.Equal(54f, player.currentHP, 3);
        Host.Run(0.6f);
        player.godmode = true;
        player.DoDamage(50);
        Assert.Equal(54f, player.currentHP, 3);

        player.godmode = false;
        // Death floors HP at 0. A further lethal hit 0.6 s later must not count another death, so
        // nbDied stays 1.
        player.DoDamage(1000);
        Assert.True(player.isDead);
        Assert.Equal(0f, player.currentHP);
        Host.Run(0.6f);
        player.DoDamage(1000);
        Assert.Equal(1, level.controller.persistenceController.saveData.nbDied);
    }

    [Fact]
    public void Rules_DamageToEnemies()
    {
        Level level = Arena();
        EnemyCharacter tough = World.Enemy<SillyChaseAI>(new Vector3(0, 0, 8), 40);
        EnemyCharacter weak = World.Enemy<SillyChaseAI>(new Vector3(0, 0, -8), 20);
        Host.Step();

        // The same 100 shot takes 4 from the tough enemy and 8 from the weak one.
        Shoot(tough, 100);
        Shoot(weak, 100);
        Assert.Equal(96f, tough.currentHP, 3);
        Assert.Equal(92f, weak.currentHP, 3);
        // With critChance at 100 every hit is critical, so the same shot now takes 6 instead of 4.
        level.character.critChance = 100;
        Shoot(tough, 100);
        Assert.Equal(90f, tough.currentHP, 3);

        // bleeding: 2 ticks, then the last one when it ends
        weak.SetBleedingState(2.5f, 7, false);
        Host.Run(3f);
        // Three ticks of 7 take 92 to 71.
        Assert.Equal(71f, weak.currentHP, 3);
        Assert.False(weak.isBleeding);
    }

    [Fact]
    public void Rules_LootChances()
    {
        Level level = Arena();
        EnemyCharacter lucky = World.Enemy<SillyChaseAI>(new Vector3(0, 0, 8), 40);
        // Chances of 1 make the energy and key drops certain. The other enemy's defaults drop
        // nothing, not even eyecoins.
        lucky.energyChance = 1;
        lucky.keyChance = 1;
        EnemyCharacter unlucky = World.Enemy<SillyChaseAI>(new Vector3(0, 0, -8), 40);
        Host.Step();

        unlucky.DoDamage(1000, true);
        Assert.Equal(0, Active<PickupEnergy>(level) + Active<PickupKey>(level) + Active<PickupHealth>(level) + Active<PickupEyecoin>(level));
        lucky.DoDamage(1000, true);
        Assert.Equal(1, Active<PickupEnergy>(level));
        Assert.Equal(1, Active<PickupKey>(level));
        Assert.Equal(0, Active<PickupHealth>(level));
    }

    [Fact]
    public void Rules_DialogueSequencing()
    {
        Level level = World.Level();
        Host.Step();
        DialogueManager dialogue = level.hud.dialogManager;
        Listener caller = Host.UI("Caller").AddComponent<Listener>();

        dialogue.StartDialogueConfirm(new Dialogue { name = "cementery", sentences = new[] { "rewardFound", "killemhalAltEntry" } }, true, caller.gameObject);
        // The dialogue started second does not end the confirm dialogue. A line, Yo, comes between
        // its two sentences, and the confirm question still closes it.
        dialogue.StartDialogue(new Dialogue { name = "Pet", sentences = new[] { "None" } }, caller.gameObject);
        Host.Step();
        Assert.Equal("Cemetery", dialogue.nameText.text);
        dialogue.DisplayNextSentence();
        Assert.Equal("You have found #!", dialogue.dialogueText.text);
        dialogue.DisplayNextSentence();
        Host.Step();
        Assert.Equal("Yo", dialogue.dialogueText.text);
        dialogue.DisplayNextSentence();
        Assert.Equal("You have no eyecoins... I will open the portal anyway. Shall we go?", dialogue.dialogueText.text);
        Assert.True(dialogue.confirmBlock.gameObject.activeSelf);
        Assert.True(dialogue.accept.enabled);
        // Once the confirm block shows, DisplayNextSentence does not end the dialogue, and only an
        // answer does.
        dialogue.DisplayNextSentence();
        Assert.Equal(GameStateType.inDialog, level.controller.currentGameState);

        dialogue.ConfirmSelectOption(false);
        Host.Run(0.6f);
        Assert.Equal(new[] { false }, caller.confirmed);
        // Answering sends ConfirmSelected but not DialogueEnded.
        Assert.Equal(0, caller.ended);
        Assert.Equal(GameStateType.inGame, level.controller.currentGameState);
    }
}
