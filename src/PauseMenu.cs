/*
 * In-game pause overlay. SwitchPause moves the shared GameController state between inGame and
 * inPause, sets Time.timeScale to 0 or 1 and resizes the HUD map. While paused, the toggle buttons
 * change mixer volumes, quality level and language at once. Save copies those live values into
 * persistenceController.saveSettings and writes them, and Resume always calls it. The home button
 * opens a confirmation block; its yes path saves and then loads the MainMenu scene. Tweens and
 * delays here use SetUpdate(true) or ignore time scale, because the menu runs while time scale is
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using SmartLocalization;

using DG.Tweening;

public class PauseMenu: MonoBehaviour {
    public AudioMixer audiodMixer;
    public Dropdown resolutionDropdown;
	public Toggle fullscreenToggle;
    public Image soundOn;
    public Image musicOn;

    public Image qualityLow;
    public Image qualityMid;
    public Image qualityHigh;
	/// <summary>
	/// Copied from QualitySettings in Start; ToggleQuality advances this copy and pushes it back to
	/// QualitySettings.
	/// </summary>
	private int qualityLvl;
    public Image langEn;

    public Image homeBlock;
    public Image confirmHome;
    public Image homeBack;

	Resolution[] resolutions;

    public GameObject pauseMenuUI;
    public GameObject pauseGameButton;


    public Button resumeButton;
    public Button askMainMenuNoButton;
    public InfoPanelMainMenu infoPanel;

    // Start is called before the first frame update
    void Start() {
        pauseMenuUI.SetActive(false);
        homeBlock.gameObject.SetActive(false);

        // Saved volumes are mixer decibels. The toggles write -80 for off, so any value above -80
        // shows the icon as on.
        soundOn.enabled = GameController.Instance.persistenceController.saveSettings.soundVolume > -80;
        musicOn.enabled = GameController.Instance.persistenceController.saveSettings.musicVolume > -80;

        qualityLvl = QualitySettings.GetQualityLevel();
        // All three quality icons are cleared first so that exactly one ends up visible; any level
        // other than 0 or 1 shows as high.
        qualityLow.enabled = qualityMid.enabled = qualityHigh.enabled = false;
        if(qualityLvl == 0) qualityLow.enabled = true;
        else if(qualityLvl == 1) qualityMid.enabled = true;
        else qualityHigh.enabled = true;
        
        langEn.enabled = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode.Equals("en");
    }

    // Update is called once per frame
    void Update() {
        if(GameController.Instance.currentGameState != GameStateType.inGame) return;
    }

    /// <summary>
    /// The icon's visibility is the on/off state: it is flipped first, and the mixer is set from
    /// the new value.
    /// </summary>
    public void ToggleSound() {
        soundOn.enabled = !soundOn.enabled;
        
        if(soundOn.enabled) {
            audiodMixer.SetFloat("soundVolume", 0);
        }
        else {
            audiodMixer.SetFloat("soundVolume", -80);
        }

        AudioManager.instance.Play("SplatButton");
    }

    public void ToggleMusic() {
        AudioManager.instance.Play("SplatButton");

        musicOn.enabled = !musicOn.enabled;

        if(musicOn.enabled) {
            audiodMixer.SetFloat("musicVolume", 0);
        }
        else {
            audiodMixer.SetFloat("musicVolume", -80);
        }
    }

    public void ToggleQuality() {
        AudioManager.instance.Play("SplatButton");

		// Cycles low, mid, high, then back to low. For example, a level of 5 from QualitySettings
		// shows as high in Start, and this toggle then moves it to 0.
		qualityLow.enabled = qualityMid.enabled = qualityHigh.enabled = false;
		if(qualityLvl == 0) {
			qualityMid.enabled = true;
			qualityLvl = 1;
		}
		else if(qualityLvl == 1) {
			qualityHigh.enabled = true;
			qualityLvl = 2;

		}
		else {
			qualityLow.enabled = true;
			qualityLvl = 0;
		}
		QualitySettings.SetQualityLevel(qualityLvl);
	}

    /// <summary>
    /// Only English and Spanish are toggled; a visible icon means English.
    /// </summary>
    public void ToggleLang() {
        AudioManager.instance.Play("SplatButton");
        langEn.enabled = !langEn.enabled;

        string lang = "es";
        if (langEn.enabled) lang = "en";
        LanguageManager.Instance.ChangeLanguage(lang);
    }

    public void OpenSocial() {
        AudioManager.instance.Play("BoneButton");
        Application.OpenURL("https://www.studio.example");
    }

    public void HomeGameBtn() {
        if(!homeBlock.gameObject.activeSelf) {
            homeBlock.gameObject.SetActive(true);
            // The zero-length fade snaps the block to transparent, so each opening fades to 0.75
            // from the same start; the scale snap below works the same way for the dialog.
            homeBlock.DOFade(0f, 0f).SetUpdate(true);
            homeBlock.DOFade(0.75f, 0.25f).SetUpdate(true);

            confirmHome.DOFade(1f, 0.25f).SetUpdate(true);
            confirmHome.rectTransform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0f).SetUpdate(true);
            confirmHome.rectTransform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutElastic, 1f, 0.5f).SetUpdate(true);
            // Focus goes to the No button, so keyboard or controller navigation starts there.
            askMainMenuNoButton.Select();
        }
    }

    public void HideHomeGameBtn() {
        if(homeBlock.gameObject.activeSelf) {
            // Open tweens are finished first, without callbacks, so the grow or fade-in does not
            // run against the closing tweens started below.
            confirmHome.DOComplete(false);
            confirmHome.rectTransform.DOComplete(false);
            homeBlock.DOComplete(false);

            // The block is deactivated only when its fade-out ends, so activeSelf stays true
            // during those 0.25 s.
            homeBlock.DOFade(0f, 0.25f).SetUpdate(true).OnComplete(()=> {
                homeBlock.gameObject.SetActive(false);
            });
            confirmHome.DOFade(0f, 0.125f).SetUpdate(true);
            confirmHome.rectTransform.DOScale(new Vector3(0.005f, 0.005f, 0.005f), 0.125f).SetUpdate(true);
            resumeButton.Select();
        }
    }

    /// <summary>
    /// Confirmed yes path; it does nothing unless the confirmation block is open.
    /// </summary>
    public void HomeBtn() {
        if(homeBlock.gameObject.activeSelf) {
            AudioManager.instance.Play("BoneButton");
            confirmHome.DOComplete(false);
            confirmHome.rectTransform.DOComplete(false);
            homeBlock.DOComplete(false);

            Save();

            //LOADSCENE MAIN MENU
            ScreenFx.Instance.FadeIn(1f, Color.black);
            // The last argument makes the 1.25 s delay ignore time scale, so it fires while paused
            // and lets the 1 s screen fade finish before the scene loads.
            DOVirtual.DelayedCall(1.25f, ()=> {
                SceneManager.LoadScene("MainMenu");
            }, true);
        }
    }

    /// <summary>
    /// Reads the current quality, language and both mixer volumes straight into saveSettings and
    /// then persists them; the toggles in this class never write settings themselves.
    /// </summary>
    public void Save() {
        GameController.Instance.persistenceController.saveSettings.quality = QualitySettings.GetQualityLevel();
        GameController.Instance.persistenceController.saveSettings.language = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;

        audiodMixer.GetFloat("soundVolume", out GameController.Instance.persistenceController.saveSettings.soundVolume);
        audiodMixer.GetFloat("musicVolume", out GameController.Instance.persistenceController.saveSettings.musicVolume);
        
        GameController.Instance.persistenceController.SaveSettings();
    }

    #region Pausa
	public void SwitchPause() {   
		if(GameController.Instance.currentGameState == GameStateType.inPause) {
            AudioManager.instance.Play("BoneButton");
            Resume();
        }
		else if(GameController.Instance.currentGameState == GameStateType.inGame) {
            AudioManager.instance.Play("BoneButton");
		    Pause();
		}
	}
	
	/// <summary>
	/// Settings are saved and any open home confirmation is closed before time scale and game state
	/// are restored.
	/// </summary>
	void Resume() {	
        Save();
        HideHomeGameBtn();
        pauseMenuUI.SetActive(false);

        Time.timeScale = 1f;
        GameController.Instance.currentGameState = GameStateType.inGame;

        GameController.Instance.hudManager.uiMap.ResizeMap(false);
	}
	
	void Pause() {
        pauseMenuUI.SetActive(true);
        resumeButton.Select();

	    Time.timeScale = 0f;
        GameController.Instance.currentGameState = GameStateType.inPause;

        GameController.Instance.hudManager.uiMap.ResizeMap(true);
	}
    #endregion
}
