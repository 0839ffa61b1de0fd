/*
 * Shows a logo splash: it initializes ads, then fades and scales the logo in over 2 s after a 1 s
 * delay. It fades the logo out and loads MainMenu six seconds after start or on the first left
 * click, whichever comes first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using DG.Tweening;

public class CompanyFx : MonoBehaviour
{
    public Image logo;

    /// <summary>
    /// Guards FadeOut so the timed Invoke and a click can't both start the fade and the scene load.
    /// </summary>
    bool exiting = false;
    string gameId = "YOUR_ADS_GAME_ID";
    bool testMode = true;

    // Start is called before the first frame update
    void Start()
    {
        Advertisement.Initialize(gameId, testMode);

        logo.DOFade(1f,2f).SetDelay(1f).SetEase(Ease.InSine);
        logo.rectTransform.DOScale(new Vector3(1f, 1f, 1f), 2f).SetDelay(1f).SetEase(Ease.OutBack);
        Invoke("FadeOut", 6f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !exiting)
        {
            FadeOut();
        }
    }

    public void FadeOut()
    {
        if (!exiting)
        {
            exiting = true;
            logo.DOFade(0f, 1f).OnComplete(NextScene);
        }
    }

    void NextScene()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
