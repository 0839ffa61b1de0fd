/*
 * Plays the menu intro: a backing image fades out, the whole group fades after a pause, and
 * control passes to MainMenu.Started before this object disables itself. A click or mouse-fire
 * skips straight there, while a blood-tear sprite cycles meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MainMenuStartAnimation : MonoBehaviour
{
    public Image mainBack;
    public Image bloodTear;

    public Sprite[] tearAnimFrames;

    public MainMenu mainMenu;

    public float animSpeed = 0.25f;
    private float currAnimTime;
    private int animIndex;

    private CanvasGroup myCanvasGrp;

    // Start is called before the first frame update
    void Start()
    {
        myCanvasGrp = GetComponent<CanvasGroup>();

        mainBack.gameObject.SetActive(true);
        mainBack.DOFade(0.0f, 1.0f).SetEase(Ease.Linear).
            OnComplete(EndAnim);
    }

    private void Update()
    {
        if(Input.GetMouseButton(0) || mainMenu.
            playerActions.MouseFire)
        {
            // Killing both fades stops EndAnim's completion from calling Started a second time.
            mainBack.DOKill();
            myCanvasGrp.DOKill();
            mainMenu.Started();

            gameObject.SetActive(false);
        }

        if(tearAnimFrames.Length > 1)
        {
            currAnimTime += Time.deltaTime;

            // Advances one frame every animSpeed seconds and wraps to the first; the leftover time
            // is dropped on reset.
            if(currAnimTime > animSpeed)
            {
                currAnimTime = 0.0f;

                animIndex++;
                if(animIndex >= tearAnimFrames.Length)
                {
                    animIndex = 0;
                }

                bloodTear.sprite = tearAnimFrames[animIndex];
            }
        }
    }

    public void EndAnim()
    {
        myCanvasGrp.DOFade(0.0f, 1.0f).SetDelay(1.5f).
            SetEase(Ease.Linear).OnComplete(()=>
        {
            mainMenu.Started();

            gameObject.SetActive(false);
        });
    }
}
