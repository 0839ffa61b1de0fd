/*
 * Shows a localized message in a fading panel that hides itself after a timer. Calling
 * ActiveInfoPanel again while the panel is showing swaps the text and restarts the countdown.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using SmartLocalization;

public class InfoPanelMainMenu : MonoBehaviour
{
    public TextMeshProUGUI infoText;
    public CanvasGroup canvasGrp;
    public float timeToHide = 3;
    private float currTime;
    private bool showing;

    void Start()
    {
        canvasGrp.alpha = 0;
    }

    void Update()
    {
        if (showing)
        {
            currTime += Time.deltaTime;
            // The extra 0.5 s covers the fade-in, so with the default 3 the fade-out begins 3.5 s
            // after showing.
            if (currTime > timeToHide + 0.5f)
            {
                currTime = 0;
                canvasGrp.DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete(() => showing = false);
            }
        }
    }

    public void ActiveInfoPanel(string msg)
    {
        infoText.text = LanguageManager.Instance.GetTextValue(msg);

        // Finishes any running fade at once, so alpha is at its end value before the next fade
        // starts.
        canvasGrp.DOComplete();
        if (!showing)
        {
            showing = true;
            canvasGrp.DOFade(1, 0.5f).SetEase(Ease.Linear);
        }
        else
        {
            currTime = 0;
        }
    }
}
