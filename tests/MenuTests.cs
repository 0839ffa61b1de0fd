/*
 * Drives the main menu and its neighbouring screens (splash, settings, credits, loading, quit)
 * through the Host harness. The tests register scene builders with Host.AddScene or build a scene
 * directly, then advance simulated time with Host.Run or Host.Step. They then check objects, the
 * active scene name, saved files or captured console output. Menu is the usual entry point and
 * returns the freshly built MainMenu once its intro has had time to play. Logged captures console
 * output around an action, and Label makes a translated text for the language checks.
 */
using System;
using System.IO;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    // Loads the main menu scene (plus what more adds) and runs past the intro
    static MainMenu Menu(float seconds = 4f, Action more = null)
    {
        // The builder must be registered before LoadScene so the load finds it. The more callback
        // runs after the menu is made, so its objects join the same scene.
        Host.AddScene("MainMenu", 1, () =>
        {
            Scenes.MainMenu();
            more?.Invoke();
        });
        SceneManager.LoadScene("MainMenu");
        Host.Run(seconds);
        return Scenes.mainMenu;
    }

    static TextMeshProUGUI Label(string key, bool caps = false)
    {
        // TranslateText is attached before the text component. J57 shows the text reading the
        // key's translation after one step, upper-cased when caps is true.
        GameObject go = Host.UI(key);
        TranslateText translate = go.AddComponent<TranslateText>();
        translate.textKey = key;
        translate.allCaps = caps;
        return go.AddComponent<TextMeshProUGUI>();
    }

    static string Logged(Action act)
    {
        // The previous writer is restored in finally, so a failing assertion inside act does not
        // leave console output redirected for later tests.
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(old);
        }
        return log.ToString();
    }

    static float Volume(AudioMixer mixer, string name)
    {
        // GetFloat returns false when the mixer has no exposed parameter of that name, so a
        // misnamed parameter fails here instead of yielding a value.
        Assert.True(mixer.GetFloat(name, out float value));
        return value;
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void J1_SplashGoesToMainMenu(bool click)
    {
        Host.AddScene("MainMenu", 1, Scenes.MainMenu);
        Image logo = null;
        string log = Logged(() =>
        {
            Host.Build(Scenes.Splash);
            logo = Host.Find("Logo").GetComponent<Image>();
            Host.Run(1f);
            if (click)
            {
                // A click one second in skips the rest of the splash, and 1.1 s later the menu
                // must be loaded.
                World.Tap("Mouse0");
                Host.Run(1.1f);
            }
            else
            {
                // Without a click, at 5.5 s the logo is fully opaque at scale 1 but the menu is
                // not loaded yet. After 1.6 s more (7.1 s in all) it is.
                Host.Run(4.5f);
                Assert.Equal(1f, logo.color.a, 2);
                Assert.Equal(1f, logo.rectTransform.localScale.x, 2);
                Assert.NotEqual("MainMenu", Host.scene);
                Host.Run(1.6f);
            }
        });
        Assert.Equal("MainMenu", Host.scene);
        Assert.NotNull(Host.Find("MainMenu"));
        Assert.Equal(0f, logo.color.a, 2);
        Assert.Contains("Advertisement.Initialize(YOUR_ADS_GAME_ID, testMode: True)", log);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void J2_IntroRevealsMenu(bool click)
    {
        MainMenu menu = Menu(1f);
        Assert.False(menu.LeftButtons.gameObject.activeSelf);
        // Either a click or waiting out the remaining 2.6 s ends the intro. The extra 0.3 s lets
        // the buttons settle at their final x (0 left, 456 right).
        if (click)
            World.Tap("Mouse0");
        else
            Host.Run(2.6f);
        Host.Run(0.3f);
        Assert.False(Scenes.startAnimation.gameObject.activeSelf);
        Assert.True(menu.LeftButtons.gameObject.activeSelf);
        Assert.Equal(0f, menu.LeftButtons.localPosition.x, 2);
        Assert.Equal(456f, menu.RightButton.localPosition.x, 2);

        // the intro's fades do not come back over the settings screen
        menu.GoSettings();
        Host.Run(3f);
        Assert.False(menu.LeftButtons.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(false, "Tutorial")]
    [InlineData(true, "Underworld")]
    public void J3_PlayLoadsTutorialOrHub(bool tutorialCompleted, string scene)
    {
        // The flag is saved before the menu loads: false must lead to Tutorial, true to
        // Underworld.
        Save(f => f.saveData.tutorialCompleted = tutorialCompleted);
        Host.AddScene("Underworld", 2, () => Scenes.Controller());
        Host.AddScene("Tutorial", 3, () => Scenes.Controller());
        MainMenu menu = Menu();
        menu.PlayGame();
        Assert.Equal(GameStateType.inGame, GameController.Instance.currentGameState);
        // Steps one frame at a time until loading progress shows. The 120-frame cap ends the loop
        // if it never does, and the assertions below then fail.
        for (int i = 0; i < 120 && menu.slider.value == 0f; i++)
            Host.Step();
        Assert.True(menu.loadingScreen.activeSelf);
        // Progress of 0.3 to 0.7 while the scene is still MainMenu shows the load runs
        // asynchronously. 0.1 s later the target scene is active and the bar reads 1.
        Assert.InRange(menu.slider.value, 0.3f, 0.7f);
        Assert.Equal("MainMenu", Host.scene);
        Host.Run(0.1f);
        Assert.Equal(scene, Host.scene);
        Assert.Equal(1f, menu.slider.value);
    }

    [Fact]
    public void J4_SettingsOpenAndBack()
    {
        MainMenu menu = Menu();
        SettingsMenu settings = menu.settings;
        menu.GoSettings();
        Host.Run(0.6f);
        Assert.False(menu.LeftButtons.gameObject.activeSelf);
        Assert.True(settings.LeftButtons.gameObject.activeSelf);
        Assert.Equal(0f, settings.LeftButtons.localPosition.x, 2);
        settings.GoMainMenu();
        Host.Run(0.6f);
        Assert.False(settings.LeftButtons.gameObject.activeSelf);
        Assert.True(menu.LeftButtons.gameObject.activeSelf);
        Assert.Contains("\"language\":\"en\"", Saved("settings"));
    }

    [Fact]
    public void J5_QuitWithConfirmation()
    {
        MainMenu menu = Menu();
        World.Tap("Escape");
        Assert.True(menu.exitBlock.gameObject.activeSelf);
        World.Tap("Escape");
        Host.Run(0.3f);
        Assert.False(menu.exitBlock.gameObject.activeSelf);
        // ExitGameBtn opens the confirmation and ExitBtn confirms. The quit must land between 0.5
        // s and 1.1 s later.
        menu.ExitGameBtn();
        menu.ExitBtn();
        Host.Run(0.5f);
        Assert.False(Host.quit);
        Host.Run(0.6f);
        Assert.True(Host.quit);
    }

    [Fact]
    public void J6_OpenStudioPage()
    {
        MainMenu menu = Menu();
        Assert.Contains("Application.OpenURL: https://www.studio.example", Logged(menu.OpenSocial));
    }

    [Fact]
    public void J7_CreditsScrollAndBack()
    {
        Credits credits = null;
        Host.AddScene("Credits", 4, () => credits = World.Make<Credits>("Credits"));
        MainMenu menu = Menu();
        menu.GoToCredits();
        Host.Run(1.1f);
        Assert.Equal("Credits", Host.scene);
        Host.Run(4f);
        // Left alone, the panel scrolls about 10 units per second (30 to 50 after 4 s). Holding
        // the mouse raises that to roughly 160 per second (185 to 215 one second later). Twelve
        // more seconds at that pace would pass 2000, so the 1800 to 1803 range shows the scroll
        // stops at the end.
        Assert.InRange(credits.creditPanel.localPosition.y, 30f, 50f);
        Host.Press("Mouse0");
        Host.Run(1f);
        Assert.InRange(credits.creditPanel.localPosition.y, 185f, 215f);
        Host.Run(12f);
        Host.Release("Mouse0");
        Assert.InRange(credits.creditPanel.localPosition.y, 1800f, 1803f);
        credits.BackMain();
        Host.Run(1.1f);
        Assert.Equal("MainMenu", Host.scene);
    }

    [Fact]
    public void J8_OpenRoomEditor()
    {
        MainMenu menu = Menu();
        menu.GoToRoomEditor();
        Host.Run(0.9f);
        Assert.Equal("MainMenu", Host.scene);
        Host.Run(0.2f);
        Assert.Equal("RoomEditor", Host.scene);
    }

    [Fact]
    public void J9_ToggleSoundAndMusic()
    {
        SettingsMenu settings = Menu().settings;
        AudioMixer mixer = GameController.Instance.audioMixer;
        TextMeshProUGUI toast = settings.infoPanel.infoText;
        // Each toggle flips the mixer parameter between -80 (off) and 0 (on) and sets the toast
        // text. The toast panel is fully visible 0.6 s after the last toggle and faded out 4 s
        // after that.
        settings.ToggleSound();
        Assert.Equal(-80f, Volume(mixer, "soundVolume"));
        Assert.Equal("Sound off", toast.text);
        settings.ToggleSound();
        Assert.Equal(0f, Volume(mixer, "soundVolume"));
        Assert.Equal("Sound on", toast.text);
        settings.ToggleMusic();
        Assert.Equal(-80f, Volume(mixer, "musicVolume"));
        Assert.Equal("Music off", toast.text);
        Host.Run(0.6f);
        Assert.Equal(1f, settings.infoPanel.canvasGrp.alpha, 2);
        Host.Run(4f);
        Assert.Equal(0f, settings.infoPanel.canvasGrp.alpha, 2);
    }

    [Fact]
    public void J10_QualityLanguageResolution()
    {
        TextMeshProUGUI label = null;
        SettingsMenu settings = Menu(4f, () => label = Label("newGame")).settings;
        TextMeshProUGUI toast = settings.infoPanel.infoText;
        string[] names = { "Low quality", "Medium quality", "High quality", "Low quality" };
        // Four presses cycle the level 0, 1, 2, 0, so i % 3 is the expected level and the fourth
        // name repeats Low. Ending on low leaves qualityLow enabled.
        for (int i = 0; i < names.Length; i++)
        {
            settings.ToggleQuality();
            Assert.Equal(i % 3, QualitySettings.GetQualityLevel());
            Assert.Equal(names[i], toast.text);
        }
        Assert.True(settings.qualityLow.enabled);

        // The label was made by Menu's more callback before the language changed, so this checks
        // that an existing text is retranslated in place.
        Assert.Equal("New game", label.text);
        settings.ToggleLang();
        Assert.Equal("es", LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
        Assert.Equal("Nueva partida", label.text);
        Assert.Equal("Español", toast.text);

        // Option 3 is the starting selection. Option 0 must give 1280x720, and the height must
        // reach the persisted settings at once.
        Assert.Equal(3, settings.resolutionDropdown.value);
        settings.SetResolution(0);
        Assert.Equal(1280, Screen.currentResolution.width);
        Assert.Equal(720, GameController.Instance.persistenceController.saveSettings.screenHeight);
    }

    [Fact]
    public void J11_SavedSettingsAppliedInNewScene()
    {
        MainMenu menu = Menu();
        // Leaving settings writes soundVolume -80 to the settings file. Reloading builds a new
        // menu that must apply it to the mixer and show sound off while music stays on.
        menu.settings.ToggleSound();
        menu.settings.GoMainMenu();
        Host.Run(0.5f);
        Assert.Contains("\"soundVolume\":-80", Saved("settings"));
        SceneManager.LoadScene("MainMenu");
        Host.Run(1f);
        Assert.NotSame(menu, Scenes.mainMenu);
        Assert.Equal(-80f, Volume(GameController.Instance.audioMixer, "soundVolume"));
        Assert.False(Scenes.mainMenu.settings.soundOn.enabled);
        Assert.True(Scenes.mainMenu.settings.musicOn.enabled);
    }

    [Fact]
    public void J12_DeleteSavedGame()
    {
        Save(f =>
        {
            f.saveData.nbDied = 2;
            f.saveData.eyecoins = 300;
            f.saveData.tutorialCompleted = true;
        });
        MainMenu menu = Menu();
        Assert.Equal("Continue", menu.playText.text);
        menu.settings.DeleteGameBtn();
        World.Tap("Escape");
        Host.Run(0.3f);
        Assert.False(menu.settings.deleteBlock.gameObject.activeSelf);
        menu.settings.DeleteGameBtn();
        Assert.True(menu.settings.deleteBlock.gameObject.activeSelf);
        // Confirming must reset the autosave to zero deaths, zero coins and an unfinished
        // tutorial, and relabel the play button New game, within 1.5 s.
        menu.settings.DeleteBtn();
        Host.Run(1.5f);
        Assert.Equal("New game", menu.playText.text);
        Assert.False(menu.settings.deleteBlock.gameObject.activeSelf);
        string saved = Saved("autosave");
        Assert.Contains("\"nbDied\":0", saved);
        Assert.Contains("\"eyecoins\":0", saved);
        Assert.Contains("\"tutorialCompleted\":false", saved);
    }

    [Fact]
    public void J57_TranslateTextFollowsLanguage()
    {
        TextMeshProUGUI label = null;
        TextMeshProUGUI caps = null;
        Host.Build(() =>
        {
            label = Label("continueGame");
            caps = Label("newGame", true);
        });
        Host.Step();
        Assert.Equal("Continue", label.text);
        Assert.Equal("NEW GAME", caps.text);
        LanguageManager.Instance.ChangeLanguage("es");
        Assert.Equal("Continuar", label.text);
        Assert.Equal("NUEVA PARTIDA", caps.text);
        // Leaving the scene and switching back to en leaves the shared LanguageManager on English
        // for later tests.
        SceneManager.LoadScene("Next");
        LanguageManager.Instance.ChangeLanguage("en");
    }
}
