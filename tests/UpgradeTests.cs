/*
 * Exercises saving, loading and the upgrade shops end to end inside a simulated scene host. Each
 * test either seeds save files through the base class's Save helper or builds a hub level with
 * shop HUDs and NPCs. It then calls Host.Step so the components start, drives shop calls, and
 * checks coins, stats, HUD text and the data read back with Load(). At the bottom, Hub builds the
 * level shell and runs a setup callback, Lola and Block create shop blocks, Npc creates
 * interactable characters, and Talk opens an NPC's dialogue by faking a trigger and key taps.
 * Setup added to a level has to happen before the Host.Step that follows it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : GameTest
{
    [Fact]
    public void J13_SaveAndLoadFiles()
    {
        // The level is stepped once so the persistence controller exists and has done its startup
        // load before the test writes anything.
        Level level = World.Level();
        Host.Step();
        PersistenceController files = level.controller.persistenceController;
        level.character.AddEyecoins(75);
        // The auto-save is written before nbDied is raised to 4, so only the numbered slots carry
        // that death count.
        level.controller.SaveData();
        files.saveData.nbDied = 4;
        files.Save(2);
        files.Save(4);
        files.saveSettings.language = "es";
        files.SaveSettings();
        files.saveSkinsData.paidSkins.Add(new SavedUpgrade("Red Head", 0));
        files.SaveSkinsData();

        // After Host.Reset a new level is built and the state must come back from disk: the
        // auto-save gives 75 coins and 0 deaths, and the settings and skin files give the language
        // and the paid skin.
        Host.Reset();
        level = World.Level();
        Host.Step();
        files = level.controller.persistenceController;
        Assert.Equal(75, level.character.currEyecoins);
        Assert.Equal(0, files.saveData.nbDied);
        Assert.Equal("es", files.saveSettings.language);
        Assert.Equal("Red Head", Assert.Single(files.saveSkinsData.paidSkins).id);
        files.Load(2);
        Assert.Equal(4, files.saveData.nbDied);
        // The test expects Save(4) to leave no 4.ds file behind, while slot 2 does load back with
        // 4 deaths.
        Assert.False(File.Exists(Path.Combine(saveDir, "4.ds")));
        files.DeleteSave(2);
        PersistenceController.DeleteAutoSave();
        Assert.False(File.Exists(Path.Combine(saveDir, "2.ds")) || File.Exists(Path.Combine(saveDir, "autosave.ds")));
    }

    [Fact]
    public void J14_LoadUpgradesFromSave()
    {
        // Red Head is both listed in skins as selected and recorded as paid, so the head selection
        // loaded from the save can take effect.
        Save(f =>
        {
            f.saveData.upgrades.Add(new SavedUpgrade("Health", 2));
            f.saveData.weaponUpgrades.Add(new SavedUpgrade("wpUziDamage", 3, false, true));
            f.saveData.petUpgrades.Add(new SavedUpgrade("petApple", 1, false, true));
            f.saveData.skins.Add(new SavedUpgrade("Basic Head", 0, false, false));
            f.saveData.skins.Add(new SavedUpgrade("Red Head", 0, false, true));
            f.saveSkinsData.paidSkins.Add(new SavedUpgrade("Red Head", 0, false));
        });
        Level level = World.Level();
        // The skin data for Red Head is registered before Host.Step, so it is present when the
        // selected skins are applied to the avatar.
        level.upgrades.skins.Add(new SkinData { nameKey = "Red Head", skinType = SkinType.Head, prefab = Host.Prefab("Red Head") });
        Host.Step();
        UpgradesManager upgrades = level.upgrades;
        // With Health at level 2 the asserted maxHP is 120, which fits 10 HP per level on top of
        // 100, as J17 (110 at level 1) and the tree test (150 at level 5) also show.
        Assert.Equal(120, level.character.maxHP);
        WeaponUpgrade uzi = upgrades.GetWeaponUpgradeByKey("wpUziDamage");
        Assert.True(uzi.currentLevel == 3 && !uzi.blocked && uzi.selected);
        // No revolver damage entry is in the save, so that upgrade is expected to stay blocked.
        Assert.True(upgrades.GetWeaponUpgradeByKey("wpRevolverDamage").blocked);
        Assert.Equal("petApple", upgrades.GetSelectedPet().nameKey);
        Assert.True(level.character.myPetIA.Apple.activeSelf);
        Assert.Equal("Red Head", upgrades.GetSelectedSkinByType(SkinType.Head).nameKey);
        // No uzi skin is saved, yet uziNormal is expected to be selected and unlocked.
        SkinData uziSkin = upgrades.GetSkinByKey("uziNormal");
        Assert.True(uziSkin.selected && !uziSkin.blocked);
        GameObject avatar = level.player.skinManager.avatar;
        Assert.Same(avatar.transform, Host.Find("Red Head(Clone)").transform.parent);
        Assert.Same(avatar.transform, Host.Find("Basic Body(Clone)").transform.parent);
        // Because the saved Red Head replaces the head, no Basic Head clone may exist, while the
        // Basic Body clone is still parented to the avatar.
        Assert.Null(Host.Find("Basic Head(Clone)"));
    }

    [Fact]
    public void J17_BuyTreeUpgrade()
    {
        PersonalShop lola = null;
        Level level = Hub(hub => lola = Lola(hub));
        Host.Step();
        level.character.currEyecoins = 500;
        Talk(level, lola);
        PersonalUpgradeHud shop = HellgateHud.Instance.personalUpgrades;
        Assert.True(shop.mainPanel.activeSelf);
        // Opening the shop leaves the first tree block (Health) selected, so the info panel shows
        // its level 1 price of 100.
        Assert.Equal("100", shop.infoPanel.priceText.text);

        // On desktop, choosing the selected block again buys it
        shop.treeUpgradesUI[0].SetCurrentUpgrade();
        // Trace: 500 coins - 100 = 400, and Health level 1 raises maxHP to 110. The next level's
        // price, 150, is then shown.
        Assert.Equal(400, level.character.currEyecoins);
        Assert.Equal(110, level.character.maxHP);
        Assert.Equal("1/5", shop.treeUpgradesUI[0].amountText.text);
        Assert.Equal("150", shop.infoPanel.priceText.text);
        // The purchase is already on disk right after buying, before the shop is closed.
        Assert.Equal(1, Load().upgrades.Single(u => u.id == "Health").lvl);

        // The Buy button buys once
        shop.BuySelectedUpgrade();
        // 400 - 150 = 250, so the second level has been bought at the price shown before it.
        Assert.Equal(250, level.character.currEyecoins);
        Assert.Equal("2/5", shop.treeUpgradesUI[0].amountText.text);
        shop.CloseShop();
        Assert.False(shop.mainPanel.activeSelf);
        Assert.Equal(GameStateType.inGame, level.controller.currentGameState);
    }

    [Fact]
    public void J18_BuyAndSelectWeaponUpgrade()
    {
        Save(f =>
        {
            f.saveData.eyecoins = 150;
            f.saveData.upgrades.Add(new SavedUpgrade("Health", 2));
            f.saveData.weaponUpgrades.Add(new SavedUpgrade("wpRevolverCrit", 2));
            f.saveData.weaponUpgrades.Add(new SavedUpgrade("wpRevolverDamage", 3, false, true));
        });
        EquipShop limonchela = null;
        Level level = Hub(hub =>
        {
            // The crit upgrade is added to the UpgradesManager inside the Hub callback, before
            // Host.Step, so it is there when the save's weaponUpgrades entries are matched by key.
            Host.Find("UpgradesManager").GetComponent<UpgradesManager>().weaponUpgrades.Add(new WeaponUpgrade { nameKey = "wpRevolverCrit", descriptionKey = "Crit +#%", upgradeType = WeaponUpgradeType.CritChance, type = WeaponType.Revolver, maxLevel = 3 });
            WeaponUpgradeHud hud = World.Make<WeaponUpgradeHud>("WeaponHud", hub.transform);
            hud.infoPanel = World.Make<InfoWeaponUI>("Info", hud.transform);
            hud.weaponUpgradesUI.Add(Block<WeaponBlockUI>(hud.transform, "wpRevolverCrit"));
            hud.weaponUpgradesUI.Add(Block<WeaponBlockUI>(hud.transform, "wpRevolverDamage"));
            hub.weaponUpgrades = hud;
            limonchela = Npc<EquipShop>("Limonchela");
        });
        Host.Step();
        Talk(level, limonchela);
        WeaponUpgradeHud shop = HellgateHud.Instance.weaponUpgrades;
        // The description template "Crit +#%" comes back with the placeholder filled as 20 for the
        // first block, which is saved at level 2.
        Assert.Equal("Crit +20%", shop.infoPanel.infoText.text);
        Assert.Equal("104", shop.infoPanel.priceText.text);

        shop.BuySelectedUpgrade();
        // 150 saved coins - 104 = 46. After buying, the select button shows, because the bought
        // upgrade is not the selected one.
        Assert.Equal(46, level.character.currEyecoins);
        Assert.True(shop.infoPanel.selectButton.activeSelf);
        shop.SelectSelectedUpgrade();
        Assert.True(shop.weaponUpgradesUI[0].backgroundUpgradeSelected.enabled);
        Assert.False(shop.weaponUpgradesUI[1].backgroundUpgradeSelected.enabled);
        SavedUpgrade[] saved = Load().weaponUpgrades.ToArray();
        // Selecting moves the selection in the save from the revolver damage entry to the crit
        // entry, which is now at level 3.
        Assert.True(saved[0].lvl == 3 && saved[0].selected && !saved[1].selected);
    }

    [Fact]
    public void J19_BuyAndSelectPet()
    {
        Save(f =>
        {
            f.saveData.eyecoins = 200;
            f.saveData.upgrades.Add(new SavedUpgrade("Energy", 1));
            f.saveData.petUpgrades.Add(new SavedUpgrade("petBanana", 0));
            f.saveData.petUpgrades.Add(new SavedUpgrade("petCherry", 1, false, true));
        });
        PetShop orangela = null;
        Level level = Hub(hub =>
        {
            PetUpgradeHud hud = World.Make<PetUpgradeHud>("PetHud", hub.transform);
            hud.infoPanel = World.Make<InfoPetUI>("Info", hud.transform);
            hud.petUpgradesUI.Add(Block<PetBlockUI>(hud.transform, "petBanana"));
            hud.petUpgradesUI.Add(Block<PetBlockUI>(hud.transform, "petCherry"));
            hub.petUpgrades = hud;
            orangela = Npc<PetShop>("Orangela");
        });
        Host.Step();
        Talk(level, orangela);
        PetUpgradeHud shop = HellgateHud.Instance.petUpgrades;
        // The first block is petBanana at level 0, and its price is 120.
        Assert.Equal("120", shop.infoPanel.priceText.text);

        shop.BuySelectedUpgrade();
        // 200 - 120 = 80. Selecting afterwards makes petBanana the selected pet in memory and in
        // the save, replacing petCherry.
        Assert.Equal(80, level.character.currEyecoins);
        shop.SelectSelectedUpgrade();
        Assert.True(shop.infoPanel.selectedButton.activeSelf);
        Assert.Equal("petBanana", level.upgrades.GetSelectedPet().nameKey);
        SavedUpgrade[] saved = Load().petUpgrades.ToArray();
        Assert.True(saved[0].lvl == 1 && saved[0].selected && !saved[1].selected);
    }

    [Fact]
    public void J20_WardrobeEquipsSkin()
    {
        Save(f => f.saveSkinsData.paidSkins.Add(new SavedUpgrade("Red Head", 0, false)));
        Wardrobe wardrobe = null;
        WardrobePaneHud pane = null;
        Level level = Hub(hub =>
        {
            SkinUpgradeHud hud = World.Make<SkinUpgradeHud>("SkinHud", hub.transform);
            WardrobeTabBtn tab = Block<WardrobeTabBtn>(hud.transform, null);
            tab.tabName = "Heads";
            pane = World.Make<WardrobePaneHud>("HeadsPane", hud.transform);
            pane.paneName = "Heads";
            pane.defaultSkinType = SkinType.Head;
            pane.skinElementPrefab = World.Prefab<WardrobeSkinElement>("SkinElement");
            hud.tabs = new[] { tab };
            hud.panes = new[] { pane };
            hub.skinUpgrades = hud;
            wardrobe = Npc<Wardrobe>("Wardrobe");
        });
        level.upgrades.skins.Add(new SkinData { nameKey = "Red Head", skinType = SkinType.Head, prefab = Host.Prefab("Red Head") });
        Host.Step();
        Talk(level, wardrobe);
        WardrobeSkinElement red = pane.content.GetComponentsInChildren<WardrobeSkinElement>().Single(e => e.skinKey == "Red Head");
        // Red Head is paid for but not equipped, so its element shows the equip image rather than
        // the equipped one.
        Assert.True(red.equipImg.gameObject.activeSelf);

        red.OnClick();
        // One step after the click, the avatar has to show the Red Head clone in place of the
        // Basic Head.
        Host.Step();
        Assert.True(red.equippedImg.gameObject.activeSelf);
        Assert.Same(level.player.skinManager.avatar.transform, Host.Find("Red Head(Clone)").transform.parent);
        Assert.Null(Host.Find("Basic Head(Clone)"));
        HellgateHud.Instance.skinUpgrades.CloseWardrobe();
        // The save is read only after CloseWardrobe, and it must show Red Head selected and Basic
        // Head not selected.
        SaveData saved = Load();
        Assert.True(saved.skins.Single(s => s.id == "Red Head").selected);
        Assert.False(saved.skins.Single(s => s.id == "Basic Head").selected);
    }

    [Fact]
    public void J23_CemeteryStats()
    {
        Save(f =>
        {
            f.saveData.nbDied = 3;
            // 125 seconds of total play time is expected as "02:05", that is 2 minutes and 5
            // seconds.
            f.saveData.totalGameTime = 125f;
            f.saveData.totalEnemiesDefeated = 42;
            f.saveData.totalEyecoins = 900;
        });
        Level level = Hub(hub => { });
        Host.Step();
        Host.Send(Host.Find("Cementery"), "OnTriggerEnter", level.player.GetComponent<Collider>());
        World.Tap("Space");
        // Each Space tap advances the cemetery dialogue, and two seconds of host time let the text
        // settle before it is checked.
        Host.Run(2f);
        DialogueManager dialogue = level.hud.dialogManager;
        Assert.Equal("Cemetery", dialogue.nameText.text);
        Assert.Equal("You have died 3 times.\nYou have played for 02:05 minutes.", dialogue.dialogueText.text);
        World.Tap("Space");
        Host.Run(2f);
        Assert.Equal("You have killed 42 enemies.\nYou have won 900 eyecoins.", dialogue.dialogueText.text);
    }

    [Fact]
    public void SaveFiles_CorruptFilesReset()
    {
        // A bare controller, with no level, is used to check the fallbacks. The fields are filled
        // with non-default values first, so a reset can be seen.
        PersistenceController loaded = new PersistenceController();
        SaveData data = loaded.saveData;
        string id = data.uniqueId;
        data.upgrades.Add(new SavedUpgrade("Health", 2));
        data.eyecoins = 40;
        data.nbDied = 5;
        data.world = 2;
        data.lap = 3;
        data.tutorialCompleted = true;
        loaded.saveSettings.language = "es";
        loaded.saveSkinsData.paidSkins.Add(new SavedUpgrade("Red Head", 0));
        Directory.CreateDirectory(saveDir);
        // The auto-save holds cut-off JSON, the settings file holds text that is not JSON, and the
        // third file is empty. Each load must then give default values rather than the values set
        // above.
        File.WriteAllText(Path.Combine(saveDir, "autosave.ds"), "{\"eyecoins\": 5,");
        File.WriteAllText(Path.Combine(saveDir, "settings.ds"), "not json");
        File.WriteAllText(Path.Combine(saveDir, "rvfolbi.ds"), "");
        loaded.AutoLoad();
        loaded.LoadSettings();
        loaded.LoadSkinData();
        // After a reset the defaults are 0 coins, 0 deaths, world 1, lap 1 and tutorial not done,
        // with a fresh uniqueId and the language "en".
        Assert.True(data.eyecoins == 0 && data.nbDied == 0 && data.world == 1 && data.lap == 1 && !data.tutorialCompleted);
        Assert.Empty(data.upgrades);
        Assert.NotEqual(id, data.uniqueId);
        Assert.Equal("en", loaded.saveSettings.language);
        Assert.Empty(loaded.saveSkinsData.paidSkins);
    }

    [Fact]
    public void TreeUpgrades_CostValueMaxParentAndPayment()
    {
        Level level = Hub(hub => Lola(hub));
        Host.Step();
        PlayerCharacter player = level.character;
        // 120 normal and 1000 premium coins are used to test a purchase that is split across both
        // kinds of currency.
        player.currEyecoins = 120;
        player.currEyecoinsPremium = 1000;
        PersonalUpgradeHud shop = HellgateHud.Instance.personalUpgrades;
        shop.OpenShop();
        UpgradeBlockUI health = shop.treeUpgradesUI[0], energy = shop.treeUpgradesUI[1], defense = shop.treeUpgradesUI[2];
        // Energy and Defense start blocked, because each needs the block before it in the chain.
        Assert.True(energy.blocked.activeSelf && defense.blocked.activeSelf);

        health.SetCurrentUpgrade();
        health.SetCurrentUpgrade();
        // Two Health levels cost 100 + 150 = 250. All 120 normal coins go first and the other 130
        // come from premium, leaving 1000 - 130 = 870.
        Assert.True(player.currEyecoins == 0 && player.currEyecoinsPremium == 870);
        for (int i = 0; i < 4; i++)
            health.SetCurrentUpgrade();
        // 1120 - 120 = 1000 is spent over all five Health levels. The sixth call at MAX does not
        // charge, and maxHP reaches 150.
        Assert.Equal(120, player.GetTotalEyecoins());
        Assert.Equal(150, player.maxHP);
        Assert.Equal("MAX", health.amountText.text);
        Assert.True(shop.infoPanel.boughtButton.activeSelf);
        Assert.False(energy.blocked.activeSelf);

        defense.SetCurrentUpgrade();
        defense.SetCurrentUpgrade();
        // Defense is still blocked, because Energy has no level yet, so the info panel shows the
        // blocked button and no coins are spent.
        Assert.True(shop.infoPanel.blockedButton.activeSelf);
        energy.SetCurrentUpgrade();
        energy.SetCurrentUpgrade();
        // 120 - 20 = 100 is spent on Energy level 1, which gives 110 maxEnergy and unblocks
        // Defense.
        Assert.Equal(20, player.GetTotalEyecoins());
        Assert.Equal(110, player.maxEnergy);
        Assert.False(defense.blocked.activeSelf);
    }

    /// <summary>
    /// Every hub level gets a HellgateHud and a Cementery NPC. The caller's callback then adds its
    /// shop HUDs and NPCs inside the same level setup.
    /// </summary>
    static Level Hub(Action<HellgateHud> more)
    {
        return World.Level(() =>
        {
            HellgateHud hub = World.Make<HellgateHud>("HellgateHud");
            Npc<Cementery>("Cementery");
            more(hub);
        });
    }

    // Lola's shop: Health, then Energy (needs Health), then Defense (needs Energy)
    static PersonalShop Lola(HellgateHud hub)
    {
        PersonalUpgradeHud hud = World.Make<PersonalUpgradeHud>("PersonalHud", hub.transform);
        hud.infoPanel = World.Make<InfoUpgradeUI>("Info", hud.transform);
        // The key of the previous block becomes the parent of the next one. The first block gets
        // an empty parent key, so Health has no requirement.
        string parent = "";
        foreach (string key in new[] { "Health", "Energy", "Defense" })
        {
            UpgradeBlockUI block = Block<UpgradeBlockUI>(hud.contentPanel, key);
            block.parentUpgradeKey = parent;
            block.buyReady = false;
            Transform box = Host.UI("Amount").transform;
            box.SetParent(block.transform);
            // The block's amount text is moved into a new Amount UI object placed under the block.
            block.amountText.transform.SetParent(box);
            hud.treeUpgradesUI.Add(block);
            parent = key;
        }
        hub.personalUpgrades = hud;
        return Npc<PersonalShop>("Lola");
    }

    /// <summary>
    /// A Button is added to every block. upgradeKey is set by reflection only when T declares that
    /// field, so tab buttons without it also work. A null key names the object "Tab".
    /// </summary>
    static T Block<T>(Transform parent, string key) where T : Component
    {
        T block = World.Make<T>(key ?? "Tab", parent);
        block.gameObject.AddComponent<Button>();
        typeof(T).GetField("upgradeKey")?.SetValue(block, key);
        return block;
    }

    static T Npc<T>(string name) where T : IInteractible
    {
        T npc = World.Make<T>(name);
        InGameInfo info = World.Make<InGameInfo>("Info", npc.transform);
        info.gameObject.AddComponent<CanvasGroup>();
        typeof(T).GetField("myInfo").SetValue(npc, info);
        typeof(T).GetField("startDialogue")?.SetValue(npc, new Dialogue { name = name, sentences = new[] { "Hi" } });
        return npc;
    }

    // Walk up to the NPC, press Fire to talk, press again to end its first dialogue
    static void Talk(Level level, Component npc)
    {
        Host.Send(npc.gameObject, "OnTriggerEnter", level.player.GetComponent<Collider>());
        World.Tap("Space");
        // The pauses after each tap give the dialogue time to show its sentence and then close, so
        // the shop is open when Talk returns.
        Host.Run(0.5f);
        World.Tap("Space");
        Host.Run(0.3f);
    }
}
