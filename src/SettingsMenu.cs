/*
 * Settings screen of the main menu. Start syncs the toggle icons, the fullscreen toggle and the
 * resolution dropdown with saved or current values, and parks the button panels off screen.
 * StartSettingsMenu slides the panels in; GoMainMenu slides them out, saves and hands control back
 * to mainMenu. Toggles apply changes at once and announce them through infoPanel, but settings
 * reach disk only through Save. A confirmation block guards DeleteSave, which resets the game
 * progress data and writes and reloads it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using SmartLocalization;

using DG.Tweening;

public class SettingsMenu: MonoBehaviour {
    public AudioMixer audiodMixer;
    public Dropdown resolutionDropdown;
	public Toggle fullscreenToggle;
    public Image soundOn;
    public Image musicOn;
    
    public Image qualityLow;
    public Image qualityMid;
    public Image qualityHigh;
	private int qualityLvl;
    public Image langEn;
    
    public RectTransform LeftButtons;
    public RectTransform RightButton;

    public MainMenu mainMenu;

    public Image deleteBlock;
    public Image confirmDelete;
    public Image deleteBack;
    public InfoPanelMainMenu infoPanel;

	Resolution[] resolutions;

    public Button firstSettingButton;
    public Button DeleteDataNoButton;

    // Start is called before the first frame update
    void Start() {
        // Zero-duration moves put both panels at their hidden x positions before anything is
        // shown.
        LeftButtons.DOLocalMoveX(-800, 0);
        RightButton.DOLocalMoveX(630, 0);

        soundOn.enabled = GameController.Instance.persistenceController.saveSettings.soundVolume > -80;
        musicOn.enabled = GameController.Instance.persistenceController.saveSettings.musicVolume > -80;

        qualityLvl = QualitySettings.GetQualityLevel();
        qualityLow.enabled = qualityMid.enabled = qualityHigh.enabled = false;
        if(qualityLvl == 0) qualityLow.enabled = true;
        else if(qualityLvl == 1) qualityMid.enabled = true;
        else qualityHigh.enabled = true;
        
        langEn.enabled = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode.Equals("en");

        fullscreenToggle.isOn = Screen.fullScreen;

		resolutions = Screen.resolutions;
		resolutionDropdown.ClearOptions();
		List<string> options = new List<string>();
		// -1 means no listed resolution matches the saved size, so the dropdown falls back to the
		// screen's current size.
		int currentResolutionIndex = -1;
        int deafultRes = 0;
		// Both checks keep the last index that fits, so when a size is listed more than once (for
		// example at different refresh rates) the later entry wins. If neither the saved nor the
		// current size is listed, index 0 is used. For example, a saved 1920x1080 at index 7 beats
		// the current size at index 4.
		for(int x = 0; x < resolutions.Length; x++) {
			string option = resolutions[x].width + " x " + resolutions[x].height;
			options.Add(option);

			if(
				resolutions[x].width == Screen.currentResolution.width &&
				resolutions[x].height == Screen.currentResolution.height) {
				deafultRes = x;
		    }
			if(
				resolutions[x].width == GameController.Instance.persistenceController.saveSettings.screenWidth &&
				resolutions[x].height == GameController.Instance.persistenceController.saveSettings.screenHeight) {
				currentResolutionIndex = x;
		    }
		}

        LeftButtons.gameObject.SetActive(false);
        RightButton.gameObject.SetActive(false);


		resolutionDropdown.AddOptions(options);
		resolutionDropdown.value = currentResolutionIndex > -1 ? currentResolutionIndex : deafultRes;
		resolutionDropdown.RefreshShownValue();
	}

    /// <summary>
    /// Runs each time the screen opens. The panels are re-parked at -800 and 630 before sliding to
    /// 0 and 450, so every opening animates from the same hidden start.
    /// </summary>
    public void StartSettingsMenu() {
        LeftButtons.gameObject.SetActive(true);
        RightButton.gameObject.SetActive(true);
        firstSettingButton.Select();
        
        LeftButtons.DOLocalMoveX(-800, 0);
        RightButton.DOLocalMoveX(630, 0);
        gameObject.SetActive(true);

        LeftButtons.DOLocalMoveX(0, 0.25f).SetEase(Ease.OutBack);
        RightButton.DOLocalMoveX(450, 0.25f).SetEase(Ease.OutBack);
    }

    public void GoMainMenu() {
        AudioManager.instance.Play("SplatButton");

        // An unfinished slide-in is jumped to its end, so the slide-out starts from the shown
        // position.
        LeftButtons.DOComplete();
        RightButton.DOComplete();

        LeftButtons.DOLocalMoveX(-800, 0.25f).SetEase(Ease.InBack);
        // Hiding the panels, saving and returning to the main menu all wait for the right panel's
        // 0.25 s slide-out to finish.
        RightButton.DOLocalMoveX(630, 0.25f).SetEase(Ease.InBack).OnComplete(()=> {
            LeftButtons.gameObject.SetActive(false);
            RightButton.gameObject.SetActive(false);

            Save();
            mainMenu.Started();
        });
    }

	/// <summary>
	/// The icon's visibility is the state. It is flipped first, and the info panel key and the
	/// mixer level (0 or -80) both follow from the new value.
	/// </summary>
	public void ToggleSound() {
        soundOn.enabled = !soundOn.enabled;
        
        if(soundOn.enabled) {
            infoPanel.ActiveInfoPanel("soundActivated");
            audiodMixer.SetFloat("soundVolume", 0);
        }
        else {
            infoPanel.ActiveInfoPanel("soundDeactivated");
            audiodMixer.SetFloat("soundVolume", -80);
        }

        AudioManager.instance.Play("SplatButton");
    }

    public void ToggleMusic() {
        AudioManager.instance.Play("SplatButton");

        musicOn.enabled = !musicOn.enabled;

        if(musicOn.enabled) {
            infoPanel.ActiveInfoPanel("musicActivated");
            audiodMixer.SetFloat("musicVolume", 0);
        }
        else {
            infoPanel.ActiveInfoPanel("musicDeactivated");
            audiodMixer.SetFloat("musicVolume", -80);
        }
    }

    public void ToggleQuality() {
        AudioManager.instance.Play("SplatButton");

		qualityLow.enabled = qualityMid.enabled = qualityHigh.enabled = false;
		// Cycles low, mid, high, then low, announcing each new level; any starting level above 1
		// counts as high and wraps to low.
		if(qualityLvl == 0) {
            infoPanel.ActiveInfoPanel("mediumQuality");
			qualityMid.enabled = true;
			qualityLvl = 1;
		}
		else if(qualityLvl == 1) {
            infoPanel.ActiveInfoPanel("highQuality");
			qualityHigh.enabled = true;
			qualityLvl = 2;
		}
		else {
            infoPanel.ActiveInfoPanel("lowQuality");
			qualityLow.enabled = true;
			qualityLvl = 0;
		}
		QualitySettings.SetQualityLevel(qualityLvl);
	}

    public void ToggleLang() {
        AudioManager.instance.Play("SplatButton");
        langEn.enabled = !langEn.enabled;

        string lang = "es";
        if (langEn.enabled) lang = "en";
        LanguageManager.Instance.ChangeLanguage(lang);
        // lang can only be en or es here, so exactly one case runs.
        switch (lang) {
            case "en":
                infoPanel.ActiveInfoPanel("languageEnglish");
                break;
            case "es":
                infoPanel.ActiveInfoPanel("languageSpanish");
                break;
        }
    }

    public void DeleteGameBtn() {
        AudioManager.instance.Play("SplatButton");
        if(!deleteBlock.gameObject.activeSelf) {
            deleteBlock.gameObject.SetActive(true);
            deleteBlock.DOFade(0f, 0f);
            deleteBlock.DOFade(0.75f, 0.25f);
            DeleteDataNoButton.Select();

            confirmDelete.DOFade(1f, 0.25f);
            confirmDelete.rectTransform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0f);
            confirmDelete.rectTransform.DOScale(new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.OutElastic, 1f, 0.5f);
        }
    }

    public void HideDeleteGameBtn() {
        AudioManager.instance.Play("SplatButton");
        if(deleteBlock.gameObject.activeSelf) {
            confirmDelete.DOComplete(false);
            confirmDelete.rectTransform.DOComplete(false);
            deleteBlock.DOComplete(false);

            // Focus returns to the right panel's button, which must carry a Button component.
            RightButton.gameObject.GetComponent<Button>().Select();

            deleteBlock.DOFade(0f, 0.25f).OnComplete(()=> {
                deleteBlock.gameObject.SetActive(false);
            });
            confirmDelete.DOFade(0f, 0.125f);
            confirmDelete.rectTransform.DOScale(new Vector3(0.005f, 0.005f, 0.005f), 0.125f);
        }
    }

    public void DeleteBtn() {
        AudioManager.instance.Play("BoneButton");
        if(deleteBlock.gameObject.activeSelf) {
            confirmDelete.DOComplete(false);
            confirmDelete.rectTransform.DOComplete(false);
            deleteBlock.DOComplete(false);

            // Chained callbacks set the order: the cover fades in over 0.5 s, then the dialog and
            // block fade out. Only after that is the save wiped, the play label reset to the
            // localized newGame text, and the cover faded away.
            deleteBack.gameObject.SetActive(true);
            deleteBack.DOFade(1f, 0.5f).OnComplete(()=> {
                confirmDelete.DOFade(0f, 0.125f);
                confirmDelete.rectTransform.DOScale(new Vector3(0.005f, 0.005f, 0.005f), 0.125f);

                deleteBlock.DOFade(0f, 0.25f).OnComplete(()=> {
                    DeleteSave();

                    mainMenu.playText.text = LanguageManager.Instance.GetTextValue("newGame");
                    deleteBlock.gameObject.SetActive(false);

                    deleteBack.DOFade(0f, 0.5f).OnComplete(()=> {
                        deleteBack.gameObject.SetActive(false);
                    });
                });
            });
        }
    }

	public void SetFullscreen(bool isFullscreen) {
		Screen.fullScreen = isFullscreen;
    }
	
	/// <summary>
	/// The index refers to the dropdown built in Start from this same array. The chosen size is
	/// stored in saveSettings but written to disk only by a later Save.
	/// </summary>
	public void SetResolution(int resolutionIndex) {
		Resolution resolution = resolutions[resolutionIndex];
		Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);

        GameController.Instance.persistenceController.saveSettings.screenWidth = resolution.width;
        GameController.Instance.persistenceController.saveSettings.screenHeight = resolution.height;
	}

    public void Save() {
        // Collects fullscreen, quality, language and both mixer volumes into saveSettings and
        // writes them; the toggles change only live state.
        GameController.Instance.persistenceController.saveSettings.fullScreen = Screen.fullScreen;
        GameController.Instance.persistenceController.saveSettings.quality = QualitySettings.GetQualityLevel();
        GameController.Instance.persistenceController.saveSettings.language = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;

        audiodMixer.GetFloat("soundVolume", out GameController.Instance.persistenceController.saveSettings.soundVolume);
        audiodMixer.GetFloat("musicVolume", out GameController.Instance.persistenceController.saveSettings.musicVolume);
        
        GameController.Instance.persistenceController.SaveSettings();
    }

    public void DeleteSave() {
        // The data is reset, then written, then read back through LoadData, in that order.
        GameController.Instance.persistenceController.saveData.Reset();
        GameController.Instance.SaveData();
        GameController.Instance.LoadData();
    }
}
