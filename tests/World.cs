// Test helpers: a fresh world per test, and the scene parts the jobs need, built as a scene would hold them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each GameTest instance gets its own folder under the system temp path, named by a fresh GUID
    /// in "N" form (32 hex digits, no dashes), so save files from different tests never share a
    /// path.
    /// </summary>
    protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        // Points the persistent data path variable at this test's folder; Saved reads from this
        // folder and Dispose deletes it, so both expect the test's save files to be written here.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", saveDir);
        // Host is reset both here and in Dispose, so every test starts and ends with the same
        // cleared host state.
        Host.Reset();
        // A fixed seed of 1 makes the engine's random draws repeat identically on every run.
        UnityEngine.Random.InitState(1);
        // Clears the private static m_StoreController on Purchaser through reflection, because
        // static fields outlive the test instance; the null-conditional call makes this a no-op if
        // the field is absent.
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
    }

    public void Dispose()
    {
        Host.Reset();
        // Not every test writes a save, so the folder may not exist; the delete is recursive and
        // removes any subfolders too.
        if (Directory.Exists(saveDir))
            Directory.Delete(saveDir, true);
    }

    protected string Saved(string name)
    {
        // Returns the raw text of the named save, with ".ds" appended to the name; it throws if
        // that file was never written.
        return File.ReadAllText(Path.Combine(saveDir, name + ".ds"));
    }

    // Writes the autosave and the skins file that the next scene loads
    protected static void Save(Action<PersistenceController> edit)
    {
        // A fresh controller is used, and the edit runs before both writes, so changes made to
        // either saveData or saveSkinsData are included.
        PersistenceController files = new PersistenceController();
        edit(files);
        files.AutoSave();
        files.SaveSkinsData();
    }

    protected static SaveData Load()
    {
        // A new controller reads from disk, so the result shows what was actually saved rather
        // than the in-memory state of another controller.
        PersistenceController file = new PersistenceController();
        file.AutoLoad();
        return file.saveData;
    }

    protected static SaveSkinsData LoadSkins()
    {
        PersistenceController file = new PersistenceController();
        file.LoadSkinData();
        return file.saveSkinsData;
    }
}

// The parts of a game scene: controller, HUD, player, upgrades, items and pools
public class Level
{
    public GameController controller;
    public HUDManager hud;
    public PlayerManager player;
    /// <summary>
    /// The character is a second component on the same GameObject as the player.
    /// </summary>
    public PlayerCharacter character;
    public UpgradesManager upgrades;
    public ItemDatabaseController items;
    public ObjectPooler pooler;
}

public static class World
{
    // A new object holding T, its empty inspector references filled with child objects (see Wire)
    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = Host.UI(name);
        if (parent != null)
            go.transform.SetParent(parent);
        // Reuses a T that is already on the object if there is one, so no second copy is added.
        T component = go.GetComponent<T>() ?? go.AddComponent<T>();
        return Wire(component);
    }

    // Fills the empty engine references of a component (images, texts, transforms, objects...) with new children,
    // empty lists and arrays; references to the game's own scripts are left for the test to give.
    public static T Wire<T>(T component) where T : Component
    {
        // Only public instance fields are visited; non-public fields are never filled, even when
        // the inspector would show them.
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            // Fields that are already set are kept as they are, and readonly fields are skipped
            // because they cannot be assigned.
            if (field.GetValue(component) != null || field.IsInitOnly)
                continue;
            object value = null;
            // Each GameObject or engine component field gets its own new child, named after the
            // field.
            if (type == typeof(GameObject))
                value = Child(component, field.Name).gameObject;
            else if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly && !type.IsAbstract)
                value = Add(Child(component, field.Name).gameObject, type);
            else if (type == typeof(AudioMixer))
                value = new AudioMixer();
            else if (type.IsArray)
                value = Array.CreateInstance(type.GetElementType(), 0);
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                value = Activator.CreateInstance(type);
            // Any text component created here starts with the text "0" instead of empty.
            if (value is TMP_Text text)
                text.text = "0";
            // Value stays null for types that match no case above, such as the game's own scripts,
            // so those fields remain null.
            if (value != null)
                field.SetValue(component, value);
        }
        return component;
    }

    static Transform Child(Component parent, string name)
    {
        GameObject go = Host.UI(name);
        go.transform.SetParent(parent.transform);
        return go.transform;
    }

    static Component Add(GameObject go, Type type)
    {
        // The component type is only known at run time, so the generic GetComponent and
        // AddComponent are closed over it by reflection; the empty parameter list selects the
        // parameterless generic overload.
        Component existing = (Component)typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(go, null);
        return existing ?? (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
    }

    // A prefab holding T (kept out of the scene; Instantiate makes live copies)
    public static T Prefab<T>(string name) where T : Component
    {
        GameObject go = Host.Prefab(name);
        return Wire(go.AddComponent<T>());
    }

    public static HUDManager Hud()
    {
        HUDManager hud = Make<HUDManager>("HUD");
        // Wire has already filled eventSystemGO with a child object, so the input module can be
        // added to it directly.
        hud.eventSystemGO.AddComponent<InControl.InControlInputModule>();
        // The HUD's menus and panels are built as children of the HUD object, each wired the same
        // way.
        hud.playerHud = Make<PlayerHud>("PlayerHud", hud.transform);
        hud.pauseMenu = Make<PauseMenu>("PauseMenu", hud.transform);
        hud.gameoverMenu = Make<GameOverMenu>("GameOverMenu", hud.transform);
        hud.gameCompletedMenu = Make<GameCompletedMenu>("GameCompletedMenu", hud.transform);
        hud.uiMap = Make<UIMapController>("UIMap", hud.transform);
        hud.mapInfoHud = Make<MapInfoUI>("MapInfo", hud.transform);
        hud.bossBar = Make<BossLifeBar>("BossBar", hud.transform);
        hud.dialogManager = Make<DialogueManager>("Dialogue", hud.transform);
        // ScreenFx and TouchManager sit at the root, not under the HUD, and nothing keeps a
        // reference to them.
        Make<ScreenFx>("ScreenFx");
        Make<InControl.TouchManager>("TouchManager");
        return hud;
    }

    // The upgrade lists the inspector gives UpgradesManager: every tree type, a few weapon and pet upgrades, the default skins
    public static UpgradesManager Upgrades()
    {
        UpgradesManager upgrades = Make<UpgradesManager>("UpgradesManager");
        foreach (TreeUpgradeType type in Enum.GetValues(typeof(TreeUpgradeType)))
        {
            // None is skipped, so the list gets one upgrade per other tree type, each with a
            // maximum level of 5.
            if (type != TreeUpgradeType.None)
                upgrades.treeUpgrades.Add(new TreeUpgrade { nameKey = type.ToString(), descriptionKey = type + "Desc", upgradeType = type, maxLevel = 5, valuePerLevel = 10, baseCost = 100, costPerLevel = 50 });
        }
        // One damage upgrade is added per weapon type, with a maximum level of 3.
        foreach (WeaponType type in Enum.GetValues(typeof(WeaponType)))
            upgrades.weaponUpgrades.Add(new WeaponUpgrade { nameKey = "wp" + type + "Damage", descriptionKey = "wpDesc", upgradeType = WeaponUpgradeType.Damage, type = type, maxLevel = 3 });
        foreach (PetType type in Enum.GetValues(typeof(PetType)))
        {
            // Each pet type adds two entries, an unlock with isPet set and maximum level 1, and a
            // Defense upgrade with maximum level 3, so the list holds twice as many entries as
            // there are pet types.
            upgrades.petUpgrades.Add(new PetUpgrade { nameKey = "pet" + type, descriptionKey = "petDesc", type = type, isPet = true, maxLevel = 1 });
            upgrades.petUpgrades.Add(new PetUpgrade { nameKey = "pet" + type + "Defense", descriptionKey = "petDesc", upgradeType = PetUpgradeType.Defense, type = type, maxLevel = 3 });
        }
        // The names and types are parallel arrays of eight entries, matched by index: defaults[3]
        // "revolverNormal" pairs with SkinType.Revolver.
        string[] defaults = { "Basic Head", "Basic Body", "petNormal", "revolverNormal", "shotgunNormal", "bazookaNormal", "flamethrowerNormal", "uziNormal" };
        SkinType[] types = { SkinType.Head, SkinType.Body, SkinType.Pet, SkinType.Revolver, SkinType.Shotgun, SkinType.Bazooka, SkinType.Flamethrower, SkinType.Uzi };
        for (int i = 0; i < defaults.Length; i++)
            upgrades.skins.Add(new SkinData { nameKey = defaults[i], skinType = types[i], prefab = Host.Prefab(defaults[i]) });
        return upgrades;
    }

    // An enemy with 100 HP and its AI, on the enemies' layer
    public static EnemyCharacter Enemy<T>(Vector3 at, float defense = 10, int layer = 10) where T : BaseAI
    {
        // The tag and layer are set on the enemy's object, and the Rigidbody and BoxCollider give
        // it a physics body.
        EnemyCharacter enemy = Make<EnemyCharacter>("Enemy");
        enemy.tag = "Enemy";
        enemy.gameObject.layer = layer;
        enemy.transform.position = at;
        enemy.gameObject.AddComponent<Rigidbody>();
        enemy.gameObject.AddComponent<BoxCollider>();
        // The AI of type T sits on the same object, is wired, and has startAnimation turned off.
        Wire(enemy.gameObject.AddComponent<T>()).startAnimation = false;
        enemy.baseMaxHP = 100;
        enemy.baseDefense = defense;
        return enemy;
    }

    public static void Tap(string control)
    {
        // The control is held for exactly one Host step and then released.
        Host.Press(control);
        Host.Step();
        Host.Release(control);
    }

    // Pools for the tags the code spawns: float texts and pickups
    public static ObjectPooler Pools()
    {
        // Every pool built here has a size of 2 (see Pool).
        ObjectPooler pooler = Make<ObjectPooler>("ObjectPooler");
        foreach (string tag in new[] { "FloatText", "EnemyFloatText", "HealthFloatText", "GeneralFloatText" })
            Pool(pooler, tag, Prefab<InGameFloatText>(tag).gameObject.AddComponent<CanvasGroup>().gameObject);
        Pool(pooler, "EyecoinContainer", Pickup<PickupEyecoin>("EyecoinContainer"));
        Pool(pooler, "EyecoinContainerPremium", Pickup<PickupEyecoinPremium>("EyecoinContainerPremium"));
        Pool(pooler, "Key", Pickup<PickupKey>("Key"));
        Pool(pooler, "HealthContainer", Pickup<PickupHealth>("HealthContainer"));
        Pool(pooler, "EnergyContainer", Pickup<PickupEnergy>("EnergyContainer"));
        return pooler;
    }

    public static void Pool(ObjectPooler pooler, string tag, GameObject prefab)
    {
        // A size of 2 applies to every pool added here, including pools a test adds directly.
        pooler.pools.Add(new ObjectPooler.Pool { tag = tag, prefab = prefab, size = 2 });
    }

    static GameObject Pickup<T>(string name) where T : Component
    {
        // Pickups are prefabs, not scene objects, each with a Rigidbody and BoxCollider for
        // physics.
        T pickup = Prefab<T>(name);
        pickup.gameObject.AddComponent<Rigidbody>();
        pickup.gameObject.AddComponent<BoxCollider>();
        return pickup.gameObject;
    }

    // A scene with the player and everything the player's scripts reach (built as one scene load)
    public static Level Level(Action more = null)
    {
        Level level = new Level();
        // Every part is created inside the action given to Host.Build, and the fields of level are
        // assigned there too.
        Host.Build(() =>
        {
            level.controller = Scenes.Controller();
            CameraManager camera = Make<CameraManager>("CameraRig");
            level.controller.cameraManager = camera;
            // Wire created rainFX as a child object, and it is switched off here.
            camera.rainFX.SetActive(false);
            // The controller's main camera is moved under the camera rig.
            level.controller.mainCamera.transform.SetParent(camera.transform);
            level.hud = Hud();
            level.upgrades = Upgrades();
            level.items = Make<ItemDatabaseController>("ItemDatabase");
            level.pooler = Pools();

            PlayerManager player = Make<PlayerManager>("Player");
            player.tag = "Player";
            GameObject go = player.gameObject;
            go.AddComponent<Rigidbody>();
            go.AddComponent<BoxCollider>();
            // The character's base stats are fixed: 100 maximum HP and energy, and 10 defense,
            // damage and power damage.
            PlayerCharacter character = Wire(go.AddComponent<PlayerCharacter>());
            character.baseMaxHP = 100;
            character.baseMaxEnergy = 100;
            character.baseDefense = 10;
            character.baseDamage = 10;
            character.basePowerDamage = 10;
            // InputHandler and TargetManager are added without Wire, so their fields keep their
            // defaults.
            Wire(go.AddComponent<StateManager>());
            go.AddComponent<InputHandler>();
            go.AddComponent<TargetManager>();
            Wire(go.AddComponent<SkinPlayer>());
            // The pet and second pet are created at the root, not under the player, and are linked
            // to the character through myPetIA.
            FairyIA pet = Make<FairyIA>("Pet");
            pet.gameObject.AddComponent<Rigidbody>();
            pet.secondaryPetAI = Make<SecondaryFairyIA>("SecondPet");
            pet.secondaryPetAI.gameObject.AddComponent<Rigidbody>();
            character.myPetIA = pet;
            level.player = player;
            level.character = character;
            // The optional extra setup runs last inside the same build, after every part above is
            // in place.
            more?.Invoke();
        });
        return level;
    }
}
