/*
 * Tests of the hub and the screens between runs: talking to a hub NPC, Killemhal's tutorial and
 * paid portal, the skin shop and store purchases, the lottery that deals a weapon and a power, the
 * tutorial rooms, free chests and upgrade scrolls. Each test builds a level with World.Level and a
 * setup callback made from the static builders at the end (Hub, Killemhal, Items, Lottery, Offer,
 * Info). It then drives the level with Host, which steps time, sends trigger messages and presses
 * keys. It checks the level, the HUD, and the saves read back through Load and LoadSkins. Save is
 * called before World.Level, and the level starts from that data. A purchase meant to succeed is
 * preceded by Billing.Approve; without it the tests expect the store to report a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HubTests : GameTest
{
    [Fact]
    public void J15_InteractWithHubNpc()
    {
        // Assigned inside the setup callback, so the test can reach the shop once the level is
        // built.
        SkinShop shop = null;
        Level level = World.Level(() =>
        {
            Hub();
            shop = World.Make<SkinShop>("Orangela");
            shop.myInfo = Info(shop.transform);
            shop.startDialogue = Say("Hello, sweetie");
        });
        // One step lets the built objects start before the player touches the trigger.
        Host.Step();
        // Simulates the player walking into the NPC's trigger collider, which should make the shop
        // the interactible target.
        Host.Send(shop.gameObject, "OnTriggerEnter", level.player.GetComponent<Collider>());
        // 0.6 s lets the info panel reach full alpha; the assert checks it to two decimals.
        Host.Run(0.6f);
        Assert.Same(shop, level.player.targetManager.interactibleTarget);
        Assert.Equal(1f, shop.myInfo.GetComponent<CanvasGroup>().alpha, 2);

        // Space is held for exactly one frame, which interacts with the current target and opens
        // its dialogue.
        Host.Press("Space");
        Host.Step();
        Host.Release("Space");
        Assert.Equal(GameStateType.inDialog, level.controller.currentGameState);
        EndDialogue(level);
        Host.Run(0.2f);
        // Once the dialogue is over, the shop panel is expected to be open within 0.2 s.
        Assert.True(HellgateHud.Instance.skinUpgrades.shopPanel.activeSelf);
    }

    [Fact]
    public void J16_KillemhalTutorialThenPortal()
    {
        // Registers a LotteryEquip scene with an empty setup, so the portal has a scene to load.
        Host.AddScene("LotteryEquip", 4, () => { });
        Save(f =>
        {
            // With 200 eyecoins and FriendPrice at level 2 saved, the portal offer reads 160
            // eyecoins, so 200 - 160 = 40 must remain on the character and in the save.
            f.saveData.eyecoins = 200;
            f.saveData.upgrades.Add(new SavedUpgrade("FriendPrice", 2));
        });
        Killemhal killemhal = null;
        Level level = World.Level(() => killemhal = Killemhal());
        // tutorialCompleted is not saved, so Killemhal greets the player with the tutorial
        // dialogue first.
        Host.Run(1.5f);
        Assert.Equal("Welcome to hell", level.hud.dialogManager.dialogueText.text);
        EndDialogue(level);
        // Finishing that first dialogue is expected to write tutorialCompleted to the save.
        Assert.True(Load().tutorialCompleted);

        // The character holds one key before talking to Killemhal again.
        level.character.currKeys = 1;
        killemhal.ActiveAction();
        Host.Run(1.5f);
        Assert.Equal("I will open the portal for 160 eyecoins. Shall we go?", level.hud.dialogManager.dialogueText.text);
        // Accepting the offer charges the coins at once, before the dialogue ends.
        level.hud.dialogManager.ConfirmSelectOption(true);
        Host.Run(0.6f);
        Assert.Equal(40, level.character.currEyecoins);
        EndDialogue(level);
        // 3.5 s covers the wait before the portal loads LotteryEquip; the save then holds the 40
        // left.
        Host.Run(3.5f);
        Assert.Equal("LotteryEquip", Host.scene);
        Assert.Equal(40, Load().eyecoins);
    }

    [Fact]
    public void Killemhal_DeclinedOrWithoutCoinsChargesNothing()
    {
        Host.AddScene("LotteryEquip", 4, () => { });
        Save(f =>
        {
            // The tutorial is marked done, so ActiveAction goes straight to the portal offer; 50
            // premium eyecoins are saved to check that they are never spent in place of normal
            // ones.
            f.saveData.tutorialCompleted = true;
            f.saveData.eyecoins = 200;
            f.saveData.eyecoinsPremium = 50;
        });
        Killemhal killemhal = null;
        Level level = World.Level(() => killemhal = Killemhal());
        // 1.1 s gives the level time to settle before the first talk.
        Host.Run(1.1f);
        DialogueManager dialogue = level.hud.dialogManager;

        killemhal.ActiveAction();
        Host.Run(1.5f);
        // Declining costs nothing, and 4 s later the scene has still not changed.
        dialogue.ConfirmSelectOption(false);
        Host.Run(4f);
        Assert.Equal(200, level.character.currEyecoins);
        Assert.NotEqual("LotteryEquip", Host.scene);

        // With no eyecoins the offer turns into a refusal; confirming it leaves both eyecoin
        // counts unchanged (0 and 50).
        level.character.currEyecoins = 0;
        killemhal.ActiveAction();
        Host.Run(2f);
        Assert.StartsWith("You have no eyecoins", dialogue.dialogueText.text);
        dialogue.ConfirmSelectOption(true);
        Host.Run(0.6f);
        Assert.Equal(0, level.character.currEyecoins);
        Assert.Equal(50, level.character.currEyecoinsPremium);
    }

    [Fact]
    public void J21_SkinShopPurchases()
    {
        // Declared outside the loop so the objects of the second visit stay in reach after it.
        SkinUpgradeHud skins = null;
        SkinShopEyecoinElement coins = null, keys = null;
        Level level = null;
        SkinShopElement element = null;
        SkinData skin = null;
        // Two hub visits: the store answers the second visit's windows
        for (int visit = 0; visit < 2; visit++)
        {
            // Each pass reloads the Hell scene and rebuilds the hub, giving two separate visits.
            SceneManager.LoadScene("Hell");
            level = World.Level(() =>
            {
                skins = Hub();
                // One premium-eyecoin offer worth 500 and one key offer worth 3, built with the
                // Offer helper.
                coins = Offer("500_eyecoins", 500, true);
                keys = Offer("3_keys", 3, false);
            });
            Host.Step();
            skins.OpenShop();
            Host.Step();
            element = skins.shopContent.GetComponentsInChildren<SkinShopElement>()[0];
            // The shop shows six of the eight hats added by Hub, in the same order as the
            // shopSkins list saved to the skins file.
            Assert.Equal(6, Keys(skins).Length);
            Assert.Equal(Keys(skins), LoadSkins().shopSkins.Select(s => s.id));

            // The skin is looked up by the element's key, so its blocked flag can be checked after
            // the purchase.
            skin = level.upgrades.GetSkinByKey(element.skinKey);
            element.OnClick();
            // No Billing.Approve yet, so the purchase fails: the skin stays blocked and the window
            // text starts with OnPurchaseFailed.
            skins.skinWindowManager.OnYesBtnClick();
            Assert.True(skin.blocked);
            Assert.StartsWith("OnPurchaseFailed", skins.skinWindowManager.scrollPanelText.text);
        }

        // Approving lets exactly the next purchase through, on the same element as the second
        // visit's failed attempt.
        Billing.Approve();
        element.OnClick();
        skins.skinWindowManager.OnYesBtnClick();
        Assert.False(skin.blocked);
        Assert.True(element.boughtGO.activeSelf);
        // Paid skins are saved by nameKey; the bought one must be saved as unblocked.
        Assert.False(LoadSkins().paidSkins.Single(s => s.id == skin.nameKey).blocked);

        // Each offer needs its own approval before its purchase.
        foreach (SkinShopEyecoinElement offer in new[] { coins, keys })
        {
            Billing.Approve();
            offer.OnClick();
            skins.skinWindowSpecialManager.OnYesBtnClick();
        }
        // The two offers add 500 premium eyecoins and 3 keys, on the character and in the save.
        Assert.Equal(500, level.character.currEyecoinsPremium);
        Assert.Equal(3, level.character.currKeys);
        Assert.Equal(500, Load().eyecoinsPremium);
        Assert.Equal(3, Load().keys);

        // an offer shown again pulses once, not once more for every time it was shown
        coins.isOffer = true;
        // UpdateState with isOffer set starts the pulse; toggling the object off and on shows the
        // offer again.
        coins.UpdateState();
        coins.gameObject.SetActive(false);
        coins.gameObject.SetActive(true);
        // DOKill returns the number of tweens it killed, so 1 means a single pulse tween was
        // running.
        Assert.Equal(1, coins.offer.DOKill());
    }

    [Fact]
    public void SkinShop_KeepsSavedShopUntilHourToShop()
    {
        // Not in sorted order, so the equality check below also proves the saved order is kept.
        string[] saved = { "hat7", "hat5", "hat3", "hat1", "hat6", "hat4" };
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        PersistenceController file = new PersistenceController();
        // Each saved entry is a SavedUpgrade whose id is the skin key, with value 0.
        file.saveSkinsData.shopSkins.AddRange(saved.Select(k => new SavedUpgrade(k, 0)));
        // Generated 5400 s (1.5 h) ago with hourToShop 6, which leaves 4.5 h, so the text reads "4
        // hours and ...".
        file.saveSkinsData.lastShopGeneration = now - 5400;
        // Written before the level is built, so the hub starts from this shop.
        file.SaveSkinsData();
        SkinUpgradeHud skins = null;
        Level level = World.Level(() => skins = Hub());
        Host.Step();

        skins.OpenShop();
        Host.Step();
        Assert.Equal(saved, Keys(skins));
        Assert.Contains("4 hours and", skins.shopText.text);

        skins.CloseShop();
        // 7 h is past the 6-hour limit, so opening the shop rolls a new one and shows the full 6
        // hours.
        level.controller.persistenceController.saveSkinsData.lastShopGeneration = now - 7 * 3600;
        skins.OpenShop();
        Host.Step();
        Assert.Equal("Next shop in 6 hours", skins.shopText.text);
        SaveSkinsData rolled = LoadSkins();
        // now was taken before the roll, so the new generation time must be at or after it.
        Assert.True(rolled.lastShopGeneration >= now);
        Assert.Equal(Keys(skins), rolled.shopSkins.Select(s => s.id));

        // a shop saved with no skin in it opens empty
        skins.CloseShop();
        // The list is cleared in memory while the generation time is still within the limit, so no
        // new shop is rolled.
        level.controller.persistenceController.saveSkinsData.shopSkins.Clear();
        skins.OpenShop();
        Host.Step();
        Assert.Empty(Keys(skins));
    }

    [Fact]
    public void J22_StoreHoldsConsumablesAndShopSkins()
    {
        SkinUpgradeHud skins = null;
        World.Level(() => skins = Hub());
        Host.Step();
        SkinShopSpecialWindow window = skins.skinWindowSpecialManager;
        // Every consumable id, plus the eight skin_hat ids from Hub, is expected to reach the
        // store and fail there without approval.
        string[] consumables = { "500_eyecoins", "1500_eyecoins", "5000_eyecoins", "12000_eyecoins", "30000_eyecoins", "100000_eyecoins", "3_keys", "8_keys", "20_keys", "50_keys", "150_keys", "scroll" };
        foreach (string id in consumables.Concat(Enumerable.Range(0, 8).Select(i => "skin_hat" + i)))
        {
            HellgateHud.Instance.purchaser.BuyConsumable(id, window);
            // The failure text names the product id in quotes, which ties each failure to its own
            // request.
            Assert.StartsWith("OnPurchaseFailed: FAIL. Product: '" + id + "'", window.scrollPanelText.text);
        }
        // skin_free fails before that point, with the BuyProductID message instead of
        // OnPurchaseFailed.
        HellgateHud.Instance.purchaser.BuyConsumable("skin_free", window);
        Assert.StartsWith("BuyProductID: FAIL. Not purchasing product", window.scrollPanelText.text);
    }

    [Fact]
    public void Purchases_ApprovedScrollUnlocksOne()
    {
        SkinUpgradeHud skins = null;
        SkinShopEyecoinElement scroll = null;
        Level level = World.Level(() =>
        {
            skins = Hub();
            // A scroll offer: isScroll is set and isKey is not (see Offer).
            scroll = Offer("scroll", 1, false);
        });
        Host.Step();
        // Unlocked counts unblocked weapon and pet upgrades and Normal skins, and it starts at 0
        // here.
        Assert.Equal(0, Unlocked(level.upgrades));
        Billing.Approve();
        scroll.OnClick();
        skins.skinWindowSpecialManager.OnYesBtnClick();
        Assert.Equal(1, Unlocked(level.upgrades));
        // An approved scroll unlocks exactly one item and reports it in the special window.
        Assert.StartsWith("You have found", skins.skinWindowSpecialManager.scrollPanelText.text);
    }

    [Fact]
    public void J24_LotteryDrawsWeaponAndPower()
    {
        Level next = null;
        // Scene WoodMap builds a level with Items, so the next level has weapons and powers to
        // equip.
        Host.AddScene("WoodMap", 5, () => next = World.Level(Items));
        Save(f =>
        {
            // Three trees saved at level 1; with them the draw is expected to give weapon 1 or 2,
            // power 1 and a reroll.
            foreach (string tree in new[] { "Shotgun", "Healer", "ChosenDestiny" })
                f.saveData.upgrades.Add(new SavedUpgrade(tree, 1));
        });
        LotteryScene lottery = null;
        Level level = World.Level(() => lottery = Lottery());
        Host.Step();
        PlayerCharacter player = level.character;
        // The drawn items must be active on the player.
        Assert.Contains(player.currWeapon.id, new[] { 1, 2 });
        Assert.Equal(1, player.currPower.id);
        Assert.True(player.currWeapon.gameObject.activeSelf && player.currPower.gameObject.activeSelf);
        // Exactly one weapon display and one power display are shown, and they match what the
        // player holds.
        Assert.Equal(player.currWeapon.id, lottery.weapons.Single(p => p.gameObject.activeSelf).id);
        Assert.Equal(1, lottery.powers.Single(p => p.gameObject.activeSelf).id);
        Assert.True(lottery.rerollCanvas.activeSelf);

        // Rerolling hides the reroll canvas and may change the weapon, but only within ids 1 and
        // 2.
        lottery.OnReroll();
        Assert.False(lottery.rerollCanvas.activeSelf);
        int weapon = player.currWeapon.id;
        Assert.Contains(weapon, new[] { 1, 2 });
        // 6.1 s covers the wait before WoodMap loads; the weapon and power carry over to the new
        // level's character.
        Host.Run(6.1f);
        Assert.Equal("WoodMap", Host.scene);
        Assert.Equal(weapon, next.character.currWeapon.id);
        Assert.True(next.character.currWeapon.gameObject.activeSelf);
        Assert.Equal(1, next.character.currPower.id);
    }

    [Fact]
    public void Lottery_NothingUnlockedGivesFirstWeaponAndNoPower()
    {
        LotteryScene lottery = null;
        Level level = World.Level(() => lottery = Lottery());
        Host.Step();
        // With no tree saved, the player gets weapon id 1, no power and no reroll.
        Assert.Equal(1, level.character.currWeapon.id);
        Assert.Null(level.character.currPower);
        Assert.False(lottery.rerollCanvas.activeSelf);
    }

    [Fact]
    public void J25_TutorialSteps()
    {
        // A saved weapon id of 1 gives the tutorial player a weapon.
        Save(f => f.saveData.weaponId = 1);
        TutorialController tutorial = null;
        TutorialTrigger[] triggers = new TutorialTrigger[3];
        Level level = World.Level(() =>
        {
            Items();
            tutorial = World.Make<TutorialController>("Tutorial");
            tutorial.startDialogue = Say("Wake up");
            tutorial.attackDialogue = Say("Shoot");
            tutorial.room1CleanDialogue = Say("Well done");
            tutorial.powerDialogue = Say("Use your power");
            tutorial.finalDialogue = Say("Now survive");
            // One chasing enemy 8 units ahead and one static enemy 8 units behind, each wired as
            // its tutorial group.
            tutorial.enemiesGroupInitial = new[] { World.Enemy<SillyChaseDistanceAI>(new Vector3(0, 0, 8)).GetComponent<SillyChaseDistanceAI>() };
            tutorial.enemiesGroupPower = new[] { World.Enemy<StaticDistanceAI>(new Vector3(0, 0, -8)).GetComponent<StaticDistanceAI>() };
            // The final group is a plain UI object; only its active flag is checked.
            tutorial.enemiesGroupFinal = new[] { Host.UI("FinalWave") };
            for (int i = 0; i < 3; i++)
            {
                triggers[i] = World.Make<TutorialTrigger>("TutorialTrigger" + i);
                triggers[i].tutorial = tutorial;
            }
        });
        Collider player = level.player.GetComponent<Collider>();
        Host.Step();
        // The power group waits inactive until its room is reached.
        Assert.False(tutorial.enemiesGroupPower[0].gameObject.activeSelf);
        EndDialogue(level);
        // Trigger 0 opens the attack dialogue. Once it ends, the first door closes behind the
        // player, actions are allowed, and the chaser's speed is set to 2.
        Host.Send(triggers[0].gameObject, "OnTriggerEnter", player);
        EndDialogue(level);
        Assert.True(tutorial.Room0Door.activeSelf && level.player.states.canActions);
        Assert.Equal(2f, tutorial.enemiesGroupInitial[0].speed);
        // Entering trigger 0 a second time must not start another dialogue: the state stays
        // inGame.
        Host.Send(triggers[0].gameObject, "OnTriggerEnter", player);
        Host.Step();
        Assert.Equal(GameStateType.inGame, level.controller.currentGameState);

        // Killing the first group brings up "Well done"; after it, the eyecoin path to room 2
        // shows and Room0Door opens.
        Kill(tutorial.enemiesGroupInitial);
        Assert.Equal("Well done", level.hud.dialogManager.dialogueText.text);
        EndDialogue(level);
        Assert.True(tutorial.eyecoinPathRoom2.activeSelf && !tutorial.Room0Door.activeSelf);
        // Trigger 1 starts the power dialogue; after it, the power enemy is active and Room2Door
        // closes.
        Host.Send(triggers[1].gameObject, "OnTriggerEnter", player);
        EndDialogue(level);
        Assert.True(tutorial.enemiesGroupPower[0].gameObject.activeSelf && tutorial.Room2Door.activeSelf);

        // Killing the power group opens Room2Door again.
        Kill(tutorial.enemiesGroupPower);
        Assert.False(tutorial.Room2Door.activeSelf);
        Host.Send(triggers[2].gameObject, "OnTriggerEnter", player);
        // isTutorial is false while the final dialogue runs and becomes true once it ends. At that
        // point Room2Door closes again and the final wave appears.
        Assert.False(level.character.isTutorial);
        EndDialogue(level);
        Assert.True(level.character.isTutorial && tutorial.Room2Door.activeSelf);
        Assert.True(tutorial.enemiesGroupFinal[0].activeSelf);
    }

    [Fact]
    public void J44_FreeChestLoot()
    {
        // Health at level 5 is saved before the level loads.
        Save(f => f.saveData.upgrades.Add(new SavedUpgrade("Health", 5)));
        // Seven chests, one per loot branch.
        FreeChestBehaviour[] chests = new FreeChestBehaviour[7];
        Level level = World.Level(() =>
        {
            Items();
            PickupDatabaseController pickups = World.Make<PickupDatabaseController>("PickupDatabase");
            for (int i = 1; i <= 5; i++)
            {
                pickups.pickupItems.Add(Pickup(ItemType.weapon, i));
                pickups.pickupItems.Add(Pickup(ItemType.power, i));
            }
            for (int i = 0; i < 7; i++)
            {
                chests[i] = World.Make<FreeChestBehaviour>("Chest" + i);
                chests[i].myInfo = Info(chests[i].transform);
            }
        });
        Host.Step();
        PlayerCharacter player = level.character;
        // HP and energy start at 10, so any gain shows as a value above 10.
        player.currentHP = player.currentEnergy = 10;
        // One check per branch, in roll order: eyecoins, premium eyecoins, a key, health, energy,
        // a weapon, a power.
        Func<bool>[] looted =
        {
            () => player.currEyecoins >= 2, () => player.currEyecoinsPremium >= 1, () => player.currKeys == 1,
            () => player.currentHP > 10, () => player.currentEnergy > 10, () => player.currWeapon != null, () => player.currPower != null
        };
        // Consecutive bounds make seven bands: [0,30), [30,35), [35,40), [40,55), [55,70), [70,85)
        // and [85,100).
        float[] rolls = { 0, 30, 35, 40, 55, 70, 85, 100 };
        for (int i = 0; i < 7; i++)
        {
            Assert.False(looted[i]());
            // Finds the first seed in 0..999 whose Roll lands in band i; for i = 2 that is a seed
            // with 35 ≤ Roll < 40. Roll reseeds each time, so both calls see the same value.
            int seed = Enumerable.Range(0, 1000).First(s => Roll(s) >= rolls[i] && Roll(s) < rolls[i + 1]);
            // Reseeding right before the chest opens is what the test relies on to steer the chest
            // into band i.
            UnityEngine.Random.InitState(seed);
            chests[i].ActiveAction();
            Host.Run(1.1f);
            // Every pooled object except the pooler's own root is touched by the player, which
            // collects any coins or keys the chest dropped.
            foreach (MonoBehaviour pickup in level.pooler.GetComponentsInChildren<MonoBehaviour>().Where(m => m.name != "ObjectPooler"))
                Host.Send(pickup.gameObject, "OnTriggerEnter", level.player.GetComponent<Collider>());
            // Weapon and power pickups are found by their clone names rather than in the pooler.
            foreach (string name in new[] { "weaponPickup(Clone)", "powerPickup(Clone)" })
                if (Host.Find(name) != null)
                    Host.Send(Host.Find(name), "OnTriggerEnter", level.player.GetComponent<Collider>());
            Host.Step();
            // The failure message names the branch index.
            Assert.True(looted[i](), "branch " + i);
        }
    }

    [Fact]
    public void J45_UpgradeRewardUnlocksOne()
    {
        PickupUpgrade reward = null;
        Level level = World.Level(() =>
        {
            // Adds one Normal skin, hatRed, so the scroll has a skin it can unlock alongside the
            // upgrades.
            Host.Find("UpgradesManager").GetComponent<UpgradesManager>().skins.Add(new SkinData { nameKey = "hatRed", skinType = SkinType.Head, skinRarity = RarityType.Normal });
            reward = World.Make<PickupUpgrade>("Scroll");
        });
        // After 1.4 s nothing is unlocked yet; one second later one item is unlocked, time is
        // frozen and the player can't move.
        Host.Run(1.4f);
        Assert.Equal(0, Unlocked(level.upgrades));
        Host.Run(1f);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(level.player.states.canMove);
        Assert.Equal(1, Unlocked(level.upgrades));
        SaveData save = Load();
        // Exactly one unblocked entry across the saved weapon and pet upgrades and hatRed's saved
        // skin entry, so the save agrees with the in-memory unlock.
        Assert.Equal(1, save.weaponUpgrades.Concat(save.petUpgrades).Concat(LoadSkins().paidSkins.Where(s => s.id == "hatRed")).Count(u => !u.blocked));
        Assert.StartsWith("You have found", level.hud.dialogManager.dialogueText.text);

        // Ending the dialogue restores timeScale and movement, and the scroll object is gone.
        EndDialogue(level);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(level.player.states.canMove);
        Assert.Null(Host.Find("Scroll"));
    }

    static Dialogue Say(string sentence)
    {
        // A one-sentence dialogue under the speaker name "Npc".
        return new Dialogue { name = "Npc", sentences = new[] { sentence } };
    }

    // The continue button, until the dialogue is over
    static void EndDialogue(Level level)
    {
        // At most 20 presses, so a dialogue that never ends cannot loop forever; the loop stops as
        // soon as the state leaves inDialog.
        for (int i = 0; i < 20 && level.controller.currentGameState == GameStateType.inDialog; i++)
        {
            level.hud.dialogManager.DisplayNextSentence();
            // One step per press lets the manager act on it before the state is checked again.
            Host.Step();
        }
    }

    static InGameInfo Info(Transform parent)
    {
        // The CanvasGroup provides the alpha that J15 reads on the info panel.
        InGameInfo info = World.Make<InGameInfo>("Info", parent);
        info.gameObject.AddComponent<CanvasGroup>();
        return info;
    }

    static SkinUpgradeHud Hub()
    {
        // The Purchaser added here is reached later through HellgateHud.Instance.purchaser.
        HellgateHud hub = World.Make<HellgateHud>("HellgateHud");
        hub.gameObject.AddComponent<Purchaser>();
        SkinUpgradeHud skins = hub.skinUpgrades = World.Make<SkinUpgradeHud>("SkinUpgradeHud", hub.transform);
        // A 6-hour shop period; the %time% placeholder is what becomes "6 hours" or "4 hours and
        // ..." in the shop text.
        skins.hourToShop = 6;
        skins.shopText.text = "Next shop in %time%";
        skins.skinShopElementPrefab = World.Prefab<SkinShopElement>("SkinShopElement");
        skins.skinShopElementPrefab.gameObject.AddComponent<Button>();
        skins.skinWindowManager = World.Make<SkinShopWindow>("SkinShopWindow", hub.transform);
        skins.skinWindowSpecialManager = World.Make<SkinShopSpecialWindow>("SkinShopSpecialWindow", hub.transform);
        // Three shop panels for the HUD's panel list.
        for (int i = 0; i < 3; i++)
            skins.shopPanelList.Add(Host.UI("ShopPanel" + i));
        List<SkinData> all = Host.Find("UpgradesManager").GetComponent<UpgradesManager>().skins;
        // Eight hats, hat0 to hat7: even indexes are Normal and odd ones Epic. Each has store id
        // skin_hat0 to skin_hat7 and a price of 1.99. Unlocked counts only the Normal ones.
        for (int i = 0; i < 8; i++)
            all.Add(new SkinData { nameKey = "hat" + i, skinType = SkinType.Head, skinRarity = i % 2 == 0 ? RarityType.Normal : RarityType.Epic, storeId = "skin_hat" + i, price = 1.99f });
        return skins;
    }

    static SkinShopEyecoinElement Offer(string storeId, int value, bool eyecoins)
    {
        SkinShopEyecoinElement offer = World.Make<SkinShopEyecoinElement>(storeId);
        offer.gameObject.AddComponent<Button>();
        offer.storeId = storeId;
        offer.value = value;
        offer.isEyecoin = eyecoins;
        // Exactly one kind flag is set: Offer("500_eyecoins", 500, true) gives isEyecoin,
        // Offer("3_keys", 3, false) gives isKey, and Offer("scroll", 1, false) gives only
        // isScroll.
        offer.isKey = !eyecoins && storeId != "scroll";
        offer.isScroll = storeId == "scroll";
        return offer;
    }

    static string[] Keys(SkinUpgradeHud skins)
    {
        // Skin keys of the shop elements in child order, so comparisons check order as well as
        // content.
        return skins.shopContent.GetComponentsInChildren<SkinShopElement>().Select(e => e.skinKey).ToArray();
    }

    static int Unlocked(UpgradesManager upgrades)
    {
        // Epic skins are left out of the count.
        return upgrades.weaponUpgrades.Count(u => !u.blocked) + upgrades.petUpgrades.Count(u => !u.blocked) + upgrades.skins.Count(s => !s.blocked && s.skinRarity == RarityType.Normal);
    }

    static Killemhal Killemhal()
    {
        Killemhal killemhal = World.Make<Killemhal>("Killemhal");
        killemhal.myInfo = Info(killemhal.transform);
        killemhal.tutorialDialogue = new Dialogue { name = "Killemhal", sentences = new[] { "Welcome to hell" } };
        killemhal.tutorialKeyDialogue = Say("Keys open chests");
        // The confirm dialogue has one empty sentence; its shown text is asserted in the Killemhal
        // tests.
        killemhal.confirmDialogue = Say("");
        killemhal.endDialogue = Say("Good luck");
        return killemhal;
    }

    // The player's weapons and powers, inactive until equipped, as the item database lists them
    static void Items()
    {
        Transform player = Host.Find("Player").transform;
        List<IItem> items = Host.Find("ItemDatabase").GetComponent<ItemDatabaseController>().items;
        // Ids 1 to 5 for each type, built as children of the Player object and left inactive.
        for (int i = 1; i <= 5; i++)
        {
            items.Add(Item(World.Make<BasicGun>("Weapon" + i, player), ItemType.weapon, i));
            items.Add(Item(World.Make<HealthPower>("Power" + i, player), ItemType.power, i));
        }
    }

    static IItem Item(IItem item, ItemType type, int id)
    {
        // Sets type and id, then deactivates the item so only equipping shows it.
        item.type = type;
        item.id = id;
        item.gameObject.SetActive(false);
        return item;
    }

    static LotteryScene Lottery()
    {
        Items();
        LotteryScene lottery = World.Make<LotteryScene>("Lottery");
        // Five displays of each type with ids matching the items, so the tests can find which one
        // the lottery shows.
        for (int i = 1; i <= 5; i++)
        {
            lottery.weapons.Add(Display(ItemType.weapon, i));
            lottery.powers.Add(Display(ItemType.power, i));
        }
        return lottery;
    }

    static PickupItem Display(ItemType type, int id)
    {
        // Named from the enum value, e.g. "weaponDisplay1".
        PickupItem display = World.Make<PickupItem>(type + "Display" + id);
        display.type = type;
        display.id = id;
        return display;
    }

    static PickupItem Pickup(ItemType type, int id)
    {
        // A prefab named e.g. "weaponPickup"; its spawned copies are the "weaponPickup(Clone)"
        // objects J44 searches for.
        PickupItem pickup = World.Prefab<PickupItem>(type + "Pickup");
        pickup.type = type;
        pickup.id = id;
        return pickup;
    }

    // The player's shots kill the group; the tutorial sees it on its next frames
    static void Kill(BaseAI[] enemies)
    {
        foreach (BaseAI enemy in enemies)
            enemy.GetComponent<EnemyCharacter>().DoDamage(100, true);
        // DoDamage(100, true) on each enemy's EnemyCharacter, then 0.3 s of game time.
        Host.Run(0.3f);
    }

    static float Roll(int seed)
    {
        // Reseeds before drawing, so the same seed always returns the same number in 0 to 100.
        UnityEngine.Random.InitState(seed);
        return UnityEngine.Random.value * 100;
    }
}
