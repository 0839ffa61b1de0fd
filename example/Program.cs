// The start: does the host's part (what Unity does from the scene files) for the splash and main menu scenes.
using System;
using System.Collections.Generic;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene by hand. Every object is a fresh GameObject, and the fields the game's
/// components read are set right after each component is added.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Kept so Main can read the play button's text once the menu is up.
    /// </summary>
    public static MainMenu mainMenu;
    /// <summary>
    /// Stays null until the main menu scene is built. Main's loop relies on this to keep stepping
    /// through the splash.
    /// </summary>
    public static MainMenuStartAnimation startAnimation;

    // Every scene holds a GameController and an AudioManager
    public static GameController Controller()
    {
        // GameController writes the saved sound and music volumes into this mixer. MainMenu hands
        // the same mixer object to the settings menu.
        GameController controller = Add<GameController>("GameController");
        controller.audioMixer = new AudioMixer();
        controller.mainCamera = Add<Camera>("Main Camera");

        AudioManager audio = Add<AudioManager>("AudioManager");
        audio.sounds = new List<AudioSource>();
        // Each source sits on its own GameObject named after the sound, because AudioManager.Play
        // finds a source by GameObject name. Playing a name missing from this list only logs a
        // warning.
        foreach (string sound in new[] { "BoneButton", "SplatButton", "TapUI", "CoinsButton", "WrongUI", "LolaVocals", "LimonchelaVocals", "OrangelaVocals", "KillemhalVocals", "KillemhalSummon", "Shoot", "BloodyHit", "GoreExplosion", "PlayerHitted" })
        {
            AudioSource source = Add<AudioSource>(sound);
            // The sources are parented under the manager's object, but Play searches the sounds
            // list, not the hierarchy.
            source.transform.SetParent(audio.transform);
            audio.sounds.Add(source);
        }
        // Returned so MainMenu can reach the controller's mixer; Splash ignores the result.
        return controller;
    }

    public static void Splash()
    {
        Controller();
        CompanyFx companyFx = Add<CompanyFx>("CompanyFx");
        companyFx.logo = UI<Image>("Logo", companyFx.transform);
        // The logo starts fully transparent (alpha 0) and at half size in x and y, with z left at
        // 1.
        companyFx.logo.color = new Color(1f, 1f, 1f, 0f);
        companyFx.logo.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
    }

    public static void MainMenu()
    {
        GameController controller = Controller();
        // The canvas only serves as a parent: every menu element hangs under its transform or
        // under another element's.
        GameObject canvas = Host.UI("Canvas");

        MainMenu menu = Add<MainMenu>("MainMenu");
        menu.myEventSystem = new GameObject();
        // An object carrying InControl's UI input module and nothing else.
        menu.myEventSystem.AddComponent<InControlInputModule>();
        menu.loadingScreen = Host.UI("LoadingScreen");
        // The loading screen is built but hidden. Its slider is a child and is hidden with it.
        menu.loadingScreen.SetActive(false);
        menu.slider = UI<Slider>("Slider", menu.loadingScreen.transform);
        menu.LeftButtons = UI<RectTransform>("LeftButtons", canvas.transform);
        menu.RightButton = UI<RectTransform>("RightButton", canvas.transform);
        // Created as a Button but stored as its RectTransform. The play text that Main prints is
        // parented under that transform.
        menu.playButton = UI<Button>("PlayButton", menu.LeftButtons).GetComponent<RectTransform>();
        menu.playText = UI<TextMeshProUGUI>("PlayText", menu.playButton);
        menu.exitBlock = UI<Image>("ExitBlock", canvas.transform);
        // Hiding the exit block also hides the confirm box and its No button, which are built
        // inside it.
        menu.exitBlock.gameObject.SetActive(false);
        menu.confirmExit = UI<Image>("ConfirmExit", menu.exitBlock.transform);
        menu.exitGameNoBtn = UI<Button>("ExitNo", menu.confirmExit.transform);
        menu.mainBack = UI<Image>("MainBack", canvas.transform);

        SettingsMenu settings = Add<SettingsMenu>("SettingsMenu");
        // Menu and settings get references to each other here, one on each side.
        menu.settings = settings;
        settings.mainMenu = menu;
        settings.audiodMixer = controller.audioMixer;
        settings.resolutionDropdown = UI<Dropdown>("Resolution", canvas.transform);
        settings.fullscreenToggle = UI<Toggle>("Fullscreen", canvas.transform);
        settings.soundOn = UI<Image>("SoundOn", canvas.transform);
        settings.musicOn = UI<Image>("MusicOn", canvas.transform);
        settings.qualityLow = UI<Image>("QualityLow", canvas.transform);
        settings.qualityMid = UI<Image>("QualityMid", canvas.transform);
        settings.qualityHigh = UI<Image>("QualityHigh", canvas.transform);
        settings.langEn = UI<Image>("LangEn", canvas.transform);
        settings.LeftButtons = UI<RectTransform>("SettingsLeft", canvas.transform);
        // Same pattern as the play button: built as a Button, kept as a RectTransform.
        settings.RightButton = UI<Button>("SettingsRight", canvas.transform).GetComponent<RectTransform>();
        settings.deleteBlock = UI<Image>("DeleteBlock", canvas.transform);
        // As with the exit block, the delete confirmation and its back image start hidden inside
        // the delete block.
        settings.deleteBlock.gameObject.SetActive(false);
        settings.confirmDelete = UI<Image>("ConfirmDelete", settings.deleteBlock.transform);
        settings.deleteBack = UI<Image>("DeleteBack", settings.deleteBlock.transform);
        settings.firstSettingButton = UI<Button>("FirstSetting", settings.LeftButtons);
        settings.DeleteDataNoButton = UI<Button>("DeleteNo", settings.confirmDelete.transform);

        InfoPanelMainMenu infoPanel = UI<InfoPanelMainMenu>("InfoPanel", canvas.transform);
        infoPanel.canvasGrp = infoPanel.gameObject.AddComponent<CanvasGroup>();
        infoPanel.infoText = UI<TextMeshProUGUI>("InfoText", infoPanel.transform);
        settings.infoPanel = infoPanel;

        MainMenuStartAnimation startAnimation = UI<MainMenuStartAnimation>("StartAnimation", canvas.transform);
        startAnimation.gameObject.AddComponent<CanvasGroup>();
        startAnimation.mainMenu = menu;
        startAnimation.mainBack = UI<Image>("IntroBack", startAnimation.transform);
        startAnimation.bloodTear = UI<Image>("BloodTear", startAnimation.transform);
        // An empty array rather than null, so there are zero tear frames.
        startAnimation.tearAnimFrames = new Sprite[0];

        // Set last, after every reference is wired.
        mainMenu = menu;
        // The Scenes prefix is needed because the local variable has the same name. Main treats a
        // non-null value as the sign that this scene exists.
        Scenes.startAnimation = startAnimation;
    }

    public static T Add<T>(string name) where T : Component
    {
        // The given name matters: AudioManager.Play finds sources by it.
        GameObject go = new GameObject();
        go.name = name;
        return go.AddComponent<T>();
    }

    public static T UI<T>(string name, Transform parent) where T : Component
    {
        GameObject go = Host.UI(name);
        go.transform.SetParent(parent);
        // A component that the object from Host.UI already has is reused rather than added a
        // second time; otherwise it is added.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}

public static class Program
{
    public static void Main()
    {
        // Registers both scenes with build indices 0 and 1 and the builder each one runs, then
        // starts on the splash.
        Host.AddScene("Splash", 0, Scenes.Splash);
        Host.AddScene("MainMenu", 1, Scenes.MainMenu);
        SceneManager.LoadScene("Splash");

        // Frames until the main menu is up (the intro gone, MainMenu.Started run), at most two minutes of game time
        for (int i = 0; i < 7200 && !Host.quit; i++)
        {
            Host.Step();
            // Done once the start animation's GameObject has been deactivated. During the splash
            // the field is still null, so the loop keeps stepping.
            if (Scenes.startAnimation != null && !Scenes.startAnimation.gameObject.activeSelf)
            {
                // mainMenu was set in the same method as startAnimation, so it is not null here.
                Console.WriteLine("Play button: " + Scenes.mainMenu.playText.text);
                return;
            }
        }
        // The loop ended either because the host quit or because all 7200 steps ran out.
        Console.WriteLine(Host.quit ? "Quit." : "The main menu did not come up.");
    }
}
