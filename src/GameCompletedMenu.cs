/*
 * Shows the game-completed screen. It takes control from the player, resets the saved lap and
 * world to 1, saves, and shows the menu. Five seconds later it fades to black and loads MainMenu
 * after 1.25 s, a quarter second after the 1 s fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameCompletedMenu : MonoBehaviour
{
    public GameObject gameCompletedMenuUI;

    // Start is called before the first frame update
    void Start()
    {
        gameCompletedMenuUI.SetActive(false);
    }

    public void StartGameCompletedMenu()
    {
        GameController.Instance.player.canControl = false;
        GameController.Instance.persistenceController.saveData.lap = 1;
        GameController.Instance.persistenceController.saveData.world = 1;
        GameController.Instance.SaveData();

        gameCompletedMenuUI.SetActive(true);
        Invoke("GoToMainMenu", 5f);
    }

    public void GoToMainMenu()
    {
        ScreenFx.Instance.FadeIn(1f, Color.black);
        DOVirtual.DelayedCall(1.25f, () =>
        {
            SceneManager.LoadScene("MainMenu");
        });
    }
}
