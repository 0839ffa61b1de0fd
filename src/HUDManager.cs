/*
 * Gathers references to the in-game HUD panels, overlay images and event system object in one
 * component, which other code reaches through the GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDManager : MonoBehaviour
{
    public DialogueManager dialogManager;
    public PlayerHud playerHud;
    public PauseMenu pauseMenu;
    public GameOverMenu gameoverMenu;
    public GameCompletedMenu gameCompletedMenu;
    public UIMapController uiMap;
    public MapInfoUI mapInfoHud;
    public Image damageBg;
    public Image deathImg;
    public Image fadePanel;
    public BossLifeBar bossBar;
    public GameObject eventSystemGO;
    public CheatsController cheatsController;

    void Awake()
    {
        // Registering in Awake makes the reference available before any scene object's Start runs.
        GameController.Instance.hudManager = this;
    }
}
