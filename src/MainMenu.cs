/*
 * Runs the main menu by sliding the button panels, opening a confirm-exit dialog and handing
 * control to a SettingsMenu. It fades a full-screen backing image before it quits or changes
 * scene. The panels stay inactive and off-screen until Started runs. The inMainScreen and canExit
 * flags, with the settings delete dialog, decide what the back input does in Update. Level changes
 * go through LoadLevel, which fades, shows a loading screen and drives a progress slider from an
 * asynchronous scene load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SmartLocalization;
using TMPro;
using DG.Tweening;
using InControl;

public class MainMenu : MonoBehaviour
{
    public GameObject loadingScreen;

    public Slider slider;

    public RectTransform LeftButtons;
    public RectTransform RightButton;
    public Image exitBlock;
    public Image confirmExit;
    public Image mainBack;

    public SettingsMenu settings;

    public GameObject myEventSystem;

    public RectTransform playButton;
    public TextMeshProUGUI playText;

    public Button exitGameNoBtn;
    
    public PlayerActions playerActions;

    /// <summary>
    /// Set to false once GoSettings has finished sliding the panels away; Started sets it back.
    /// </summary>
    private bool inMainScreen = true;

    /// <summary>
    /// False while the confirm-exit dialog is open; the back input then closes the dialog instead
    /// of opening it.
    /// </summary>
    private bool canExit = true;

    // Start is called before the first frame update
    void Start()
    {
        LeftButtons.gameObject.SetActive(false);
        RightButton.gameObject.SetActive(false);

        // Restores normal time scale; these tweens run on scaled time and would stall at zero.
        Time.timeScale = 1.0f;
        // Zero-duration tweens place the panels off-screen at once, at the same positions
        // GoSettings slides them back to.
        LeftButtons.DOLocalMoveX(-500.0f, 0.0f);
        RightButton.DOLocalMoveX(630.0f, 0.0f);

        // Loops forever (-1) as a yoyo, pulsing the play button between its size and 5% larger.
        playButton.DOScale(1.05f, 0.25f).SetEase(Ease.Linear).
            SetLoops(-1, LoopType.Yoyo);
        playText.text = LanguageManager.Instance.GetTextValue("newGame");
        // A save with at least one death switches the label to the continue text.
        if(GameController.Instance.persistenceController.
            saveData.nbDied > 0)
        {
            playText.text = LanguageManager.Instance.
                GetTextValue("continueGame");
        }

        playerActions = PlayerActions.CreateWithDefaultBindings();

        // Routes UI submit, cancel and navigation to the same actions the menu polls, so a
        // controller also drives button selection.
        var inputModule = myEventSystem.GetComponent<InControlInputModule>();
        if (inputModule != null)
        {
            inputModule.SubmitAction = playerActions.Fire;
            inputModule.CancelAction = playerActions.Power;
            inputModule.MoveAction = playerActions.Move;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Back input is resolved in priority order: an open delete dialog closes first, then an
        // open exit dialog. Otherwise the exit dialog opens from the main screen, or the settings
        // menu returns to it.
        if(playerActions.Escape.WasPressed || playerActions.Power.WasPressed)
        {
            if(settings.deleteBlock.gameObject.activeSelf)
            {
                settings.HideDeleteGameBtn();
            }
            else
            {
                if(!canExit)
                {
                    HideExitGameBtn();
                }
                else
                {
                    if(inMainScreen)
                    {
                        ExitGameBtn();
                    }
                    else
                    {
                        settings.GoMainMenu();
                    }
                }
            }
        }
    }

    public void PlayGame()
    {
        AudioManager.instance.Play("BoneButton");
        
        GameController.Instance.currentGameState = GameStateType.inGame;

        // Loads scene index 2 after the tutorial is done and 3 otherwise; both go through
        // LoadLevel's fade.
        if(GameController.Instance.persistenceController.
            saveData.tutorialCompleted)
        {
            LoadLevel(2);
        }
        else
        {
            LoadLevel(3);
        }
    }

    public void Started()
    {
        LeftButtons.gameObject.SetActive(true);
        RightButton.gameObject.SetActive(true);

        playButton.GetComponent<Button>().Select();

        inMainScreen = true;

        LeftButtons.DOComplete();
        RightButton.DOComplete();

        mainBack.gameObject.SetActive(false);
        LeftButtons.DOLocalMoveX(0.0f, 0.25f).
            SetEase(Ease.OutBack);
        RightButton.DOLocalMoveX(456.0f, 0.25f).
            SetEase(Ease.OutBack);
    }

    public void GoSettings()
    {
        AudioManager.instance.Play("SplatButton");
        
        LeftButtons.DOComplete();
        RightButton.DOComplete();

        LeftButtons.DOLocalMoveX(-500.0f, 0.25f).
            SetEase(Ease.InBack);
        // Panels are deactivated and the settings opened only when the slide-out finishes, so the
        // settings never appear under moving buttons.
        RightButton.DOLocalMoveX(630.0f, 0.25f).
            SetEase(Ease.InBack).OnComplete(()=>
        {
            LeftButtons.gameObject.SetActive(false);
            RightButton.gameObject.SetActive(false);

            inMainScreen = false;

            settings.StartSettingsMenu();
        });
    }

    public void ExitGameBtn()
    {
        if(!exitBlock.gameObject.activeSelf)
        {
            exitBlock.gameObject.SetActive(true);
            // Snapping alpha to zero first makes the dim layer fade in to 75% from nothing every
            // time.
            exitBlock.DOFade(0.0f, 0.0f);
            exitBlock.DOFade(0.75f, 0.25f);

            // Focus lands on the No button, so submitting straight away cancels the exit.
            exitGameNoBtn.Select();

            confirmExit.DOFade(1.0f, 0.25f);
            confirmExit.rectTransform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 
                0.0f);
            confirmExit.rectTransform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 
                1.0f).SetEase(Ease.OutElastic, 1.0f, 0.5f);

            canExit = false;
        }
    }

    public void HideExitGameBtn()
    {
        if(exitBlock.gameObject.activeSelf)
        {
            confirmExit.DOComplete();
            confirmExit.rectTransform.DOComplete();
            exitBlock.DOComplete();
            // The dim layer is deactivated only after its quarter-second fade, and the active
            // checks elsewhere see it as open until then.
            exitBlock.DOFade(0.0f, 0.25f).OnComplete(()=>
            {
                exitBlock.gameObject.SetActive(false);
            });

            confirmExit.DOFade(0.0f, 0.125f);
            confirmExit.rectTransform.DOScale(new Vector3(0.005f, 0.005f, 0.005f), 
                0.125f);

            playButton.GetComponent<Button>().Select();
            
            canExit = true;
        }
    }

    public void ExitBtn()
    {
        if(exitBlock.gameObject.activeSelf)
        {
            confirmExit.DOComplete();
            confirmExit.rectTransform.DOComplete();
            exitBlock.DOComplete();

            mainBack.gameObject.SetActive(true);
            mainBack.DOFade(1.0f, 1.0f).OnComplete(()=>
            {
                Debug.Log("QUIT!");
                Application.Quit();
            });
        }
    }

    public void OpenSocial()
    {
        AudioManager.instance.Play("BoneButton");

        Application.OpenURL("https://www.studio.example");
    }

    public void GoToCredits()
    {
        AudioManager.instance.Play("BoneButton");

        mainBack.gameObject.SetActive(true);
        mainBack.DOFade(1.0f, 1.0f).OnComplete(()=>
        {
            SceneManager.LoadScene("Credits");
        });
    }

    public void GoToRoomEditor()
    {
        AudioManager.instance.Play("BoneButton");

        mainBack.gameObject.SetActive(true);
        mainBack.DOFade(1.0f, 1.0f).OnComplete(()=>
        {
            SceneManager.LoadScene("RoomEditor");
        });
    }

    public void LoadLevel(int sceneIndex)
    {
        mainBack.gameObject.SetActive(true);
        // Fades to opaque, shows the loading screen beneath, fades back out, and only then starts
        // the async load, so loading begins with the progress slider visible.
        mainBack.DOFade(1.0f, 0.5f).OnComplete(()=>
        {
            loadingScreen.SetActive(true);
            mainBack.DOFade(0.0f, 0.5f).OnComplete(()=>
            {
                StartCoroutine(LoadAsynchronously(sceneIndex));
            });
        });
    }

    IEnumerator LoadAsynchronously(int sceneIndex)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneIndex);

        while(!operation.isDone)
        {
            // Unity reports load progress only up to 0.9 until scene activation, so dividing by
            // 0.9 maps it to a full 0..1 slider; 0.45 becomes 0.5.
            float progress = Mathf.Clamp01(operation.progress/0.9f);

            slider.value = progress;

            yield return null;
        }
    }
}
