/*
 * Holds the scene's shared references and moves saved state into and out of the player. Awake
 * makes this object the static Instance, loads settings, skin data and the autosave through a new
 * PersistenceController, and then applies the settings to language, quality, screen and mixer.
 * SaveData copies the player's currencies and item ids into the save data before writing the
 * autosave. LoadData reads the autosave back, refreshes the HUD counters, equips the saved items
 * and reapplies upgrades. Both methods skip the player part when no player is set.
 */
using LevelGeneration;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Audio;

public class GameController : MonoBehaviour
{
    public static GameController Instance;

    [Header("Scene references")]
    public Camera mainCamera;
    public CameraManager cameraManager;
    public AudioMixer audioMixer;

    [Header("State")]
    public GameStateType currentGameState;

    [HideInInspector]
    public PersistenceController persistenceController;
    [HideInInspector]
    public PlayerManager player;
    [HideInInspector]
    public HUDManager hudManager;
    [HideInInspector]
    public LevelGenerator levelGenerator;
    [HideInInspector]
    public MapGenerator mapGenerator;

    void Awake()
    {
        Instance = this;

        persistenceController = new PersistenceController();
        persistenceController.LoadSettings();
        persistenceController.LoadSkinData();
        persistenceController.AutoLoad();

        ApplySettings();
    }

    private void ApplySettings()
    {
        SaveSettings settings = persistenceController.saveSettings;

        LanguageManager.Instance.ChangeLanguage(settings.language);
        QualitySettings.SetQualityLevel(settings.quality);
        Screen.SetResolution(settings.screenWidth, settings.screenHeight, settings.fullScreen);
        // audioMixer is used here without a null check, so it must already be assigned when Awake
        // runs.
        audioMixer.SetFloat("soundVolume", settings.soundVolume);
        audioMixer.SetFloat("musicVolume", settings.musicVolume);
    }

    // Keeps what the run carries (currencies, weapon, power) and writes the autosave
    public void SaveData()
    {
        global::SaveData saveData = persistenceController.saveData;

        if (player != null)
        {
            PlayerCharacter plCharacter = player.plCharacter;
            saveData.eyecoins = plCharacter.currEyecoins;
            saveData.eyecoinsPremium = plCharacter.currEyecoinsPremium;
            saveData.keys = plCharacter.currKeys;
            // An empty slot is saved as id 0.
            saveData.weaponId = plCharacter.currWeapon != null ? plCharacter.currWeapon.id : 0;
            saveData.powerId = plCharacter.currPower != null ? plCharacter.currPower.id : 0;
        }

        persistenceController.AutoSave();
    }

    // Reads the autosave and gives the player back what the previous scene saved
    public void LoadData()
    {
        // The autosave is read even when there is no player, so saveData is current for whoever
        // reads it next.
        persistenceController.AutoLoad();

        if (player == null)
        {
            return;
        }

        global::SaveData saveData = persistenceController.saveData;
        PlayerCharacter plCharacter = player.plCharacter;

        plCharacter.currEyecoins = saveData.eyecoins;
        plCharacter.currEyecoinsPremium = saveData.eyecoinsPremium;
        plCharacter.currKeys = saveData.keys;
        hudManager.playerHud.ChangeEyecoins();
        hudManager.playerHud.ChangeEyecoinsPremium();
        hudManager.playerHud.ChangeKeys();

        IWeapon weapon = ItemDatabaseController.Instance.GetWeaponFromId(saveData.weaponId);
        // A weapon id that matches nothing leaves the current weapon equipped.
        if (weapon != null)
        {
            plCharacter.SetWeapon(weapon);
        }
        IPower power = ItemDatabaseController.Instance.GetPowerFromId(saveData.powerId);
        if (power != null)
        {
            plCharacter.SetPower(power);
        }
        else
        {
            // A power id that matches nothing clears the power instead. So weapons and powers
            // behave differently when the lookup fails.
            plCharacter.UnsetPower();
        }

        // Upgrades are reloaded first because ApplyUpgrades reads the player level and tree values
        // from UpgradesManager.
        UpgradesManager.Instance.LoadUpgrades();
        plCharacter.ApplyUpgrades();
        player.skinManager.Equip();
    }
}
