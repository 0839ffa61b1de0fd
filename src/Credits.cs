/*
 * Runs the credits scene. It binds the UI event system to default player actions, fades in from
 * black, waits two seconds, then scrolls the credit panel upward until its local y reaches 1800.
 * BackMain fades back to black and loads MainMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using InControl;

public class Credits : MonoBehaviour
{
    public Image fadeBack;
    public RectTransform creditPanel;
    public float creditSpeed = 40f;
    public PlayerActions playerActions;
    public GameObject myEventSystem;

    bool startCredits = false;
    /// <summary>
    /// Inspector speed kept so Update can restore it each frame once a click boost ends; holding
    /// the left button raises 40 to 160, four times faster.
    /// </summary>
    float originalSpeed;

    // Start is called before the first frame update
    void Start()
    {
        playerActions = PlayerActions.CreateWithDefaultBindings();
        InControlInputModule myInput = myEventSystem.GetComponent<InControlInputModule>();
        if (myInput != null)
        {
            // In menus Fire submits, Power cancels and Move navigates.
            myInput.SubmitAction = playerActions.Fire;
            myInput.CancelAction = playerActions.Power;
            myInput.MoveAction = playerActions.Move;
        }

        originalSpeed = creditSpeed;
        fadeBack.gameObject.SetActive(true);
        fadeBack.DOFade(0f, 1f).OnComplete(() =>
        {
            fadeBack.gameObject.SetActive(false);
            // Scrolling starts only after the 1 s fade plus 2 s more.
            DOVirtual.DelayedCall(2f, () => startCredits = true);
        });
    }

    // Update is called once per frame
    void Update()
    {
        creditSpeed=originalSpeed;
        if (Input.GetMouseButton(0))
        {
            creditSpeed = 160f;
        }
        if (startCredits)
        {

            creditPanel.localPosition += Vector3.up * (Time.deltaTime * creditSpeed);
            // Scrolling stops at 1800 and nothing here starts it again.
            if (creditPanel.localPosition.y >= 1800f)
            {
                startCredits = false;
            }
        }
    }

    public void BackMain()
    {
        AudioManager.instance.Play("BoneButton");

        fadeBack.gameObject.SetActive(true);
        // The scene loads only once the 1 s fade to black has finished.
        fadeBack.DOFade(1f, 1f).OnComplete(() =>
        {
            SceneManager.LoadScene("MainMenu");
        });
    }
}
