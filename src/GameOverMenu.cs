/*
 * Fills and shows the game-over screen from the run's stats, adds them to the saved totals, counts
 * the death, resets lap and world to 1, and saves. Its button then fades out and loads the
 * Underworld scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameOverMenu : MonoBehaviour
{
    public GameObject gameoverMenuUI;
    public Image bloodLetter;

    [Space]
    public TextMeshProUGUI playTimeText;
    public TextMeshProUGUI enemiesDefeatedText;
    public TextMeshProUGUI eyecoinsEarnedText;
    public TextMeshProUGUI percCompletedText;

    public Button gameOverMenuButton;

    // Start is called before the first frame update
    void Start()
    {
        gameoverMenuUI.SetActive(false);
    }

    public void StartGameoverMenu()
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(GameController.Instance.player.plCharacter.statsPlaytime);
        // Minutes don't wrap at 60: 3725 s shows as 62:05.
        playTimeText.text = string.Format("{0:D2}:{1:D2}", (int)t.TotalMinutes, t.Seconds);

        enemiesDefeatedText.text = GameController.Instance.player.plCharacter.statsEnemiesDefeated.ToString();
        eyecoinsEarnedText.text = GameController.Instance.player.plCharacter.statsEyecoinsEarned.ToString();        
        if(GameController.Instance.mapGenerator!=null)
        {
            // Rounded share of generated rooms cleared, for example 7 of 12 gives 58.33, shown as
            // 58%. The float cast avoids integer division, and with zero rooms the result prints
            // as NaN%.
            percCompletedText.text = System.Math.Round(((float)GameController.Instance.mapGenerator.rooms3D.FindAll(item => item.cleared).Count / GameController.Instance.mapGenerator.rooms3D.Count)*100f).ToString() + "%";
        }
        else
        {
           percCompletedText.text = "--";
        }
       

        // Stats are added before SaveData so they are written with it.
        GameController.Instance.persistenceController.saveData.totalGameTime += GameController.Instance.player.plCharacter.statsPlaytime;
        GameController.Instance.persistenceController.saveData.totalEnemiesDefeated += GameController.Instance.player.plCharacter.statsEnemiesDefeated;
        GameController.Instance.persistenceController.saveData.totalEyecoins += GameController.Instance.player.plCharacter.statsEyecoinsEarned;

        GameController.Instance.persistenceController.saveData.nbDied++;

        // Fills the blood letter over 5 s at a constant rate.
        bloodLetter.DOFillAmount(1f, 5f).SetEase(Ease.Linear);
        GameController.Instance.persistenceController.saveData.lap = 1;
        GameController.Instance.persistenceController.saveData.world = 1;
        GameController.Instance.SaveData();

        gameoverMenuUI.SetActive(true);
        // Selected so a controller or keyboard can confirm without a mouse.
        gameOverMenuButton.Select();
    }

    public void GoToMainMenu()
    {
        ScreenFx.Instance.FadeIn(1f, Color.black);
        DOVirtual.DelayedCall(1.25f, () =>
        {
            SceneManager.LoadScene("Underworld");
        });
        
    }
}
