/*
 * Runs the in-game dialogue box and an optional yes/no confirm at its end. StartDialogue localizes
 * the speaker and sentences, queues them, slides the box in and sets the state to inDialog. Update
 * then routes fire or a click to DisplayNextSentence, which types each sentence at one visible
 * character per frame, or shows it whole on a second press. When the queue empties, a plain
 * dialogue ends and broadcasts DialogueEnded to its caller. A confirm dialogue instead shows
 * accept/decline, flipped by vertical move, chosen by fire or declined by Power/Escape, then
 * broadcasts ConfirmSelected with the choice. Only one dialogue runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using InControl;
using SmartLocalization;

[Serializable]
public class Dialogue
{
    /// <summary>
    /// The name and each sentence are localization keys, looked up through LanguageManager in
    /// StartDialogue.
    /// </summary>
    public string name;
    public Sprite image;
    [TextArea(3, 10)]
    public string[] sentences;
}

public class DialogueManager : MonoBehaviour
{
    [HeaderAttribute("Dialogue system")]
    public RectTransform dialogBlock;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI dialogueText;
    public RectTransform continueBtn;
    public Image dialogImg;
    public Queue<string> sentences;

    /// <summary>
    /// isDialogueActive blocks new dialogues. isDialogueReady turns on 0.25 s after start, so the
    /// press that opened the box doesn't also skip the first sentence. inAnimation marks typing in
    /// progress, and endConfirm marks a dialogue that ends in a confirm.
    /// </summary>
    bool isDialogueActive;
    bool isDialogueReady;
    bool inAnimation;
    bool endConfirm;
    /// <summary>
    /// Kept so a second press can show the whole sentence at once.
    /// </summary>
    string lastSentence;
    GameObject dialogueCallerObject;

    [HeaderAttribute("Confirm system")]
    public RectTransform confirmBlock;
    public Image accept;
    public Image decline;
    /// <summary>
    /// Exactly one of accept/decline is enabled while the confirm shows; currentConfirmState is
    /// true when accept is the choice.
    /// </summary>
    bool isConfirmActive;
    bool currentConfirmState;
    GameObject callerObject;

    void Awake()
    {
        // Created in Awake so the queue exists before any other object's Start can begin a
        // dialogue.
        sentences = new Queue<string>();
    }

    // Start is called before the first frame update
    void Start()
    {
        confirmBlock.gameObject.SetActive(false);
    }

    void Update()
    {
        switch (GameController.Instance.currentGameState)
        {
            case GameStateType.inGame:

                // In play, this manager also forwards fire presses to the player's current
                // interactable target.
                if (GameController.Instance.player.inputHandler.playerActions.FireMove.WasPressed || GameController.Instance.player.inputHandler.playerActions.Fire.WasPressed)
                {
                    if (GameController.Instance.player.targetManager.interactibleTarget != null)
                    {
                        GameController.Instance.player.targetManager.interactibleTarget.ActiveAction();
                    }
                }
                break;
            case GameStateType.inDialog:
                if (isConfirmActive)
                {
                    // Any vertical press flips the choice, so up and down behave the same.
                    if(GameController.Instance.player.inputHandler.playerActions.Move.WasPressed && GameController.Instance.player.inputHandler.playerActions.Move.Y != 0)
                    {
                        ConfirmChangeOption();
                    }
                }

                if (isDialogueReady)
                {
                    // While the confirm shows, fire selects an option; otherwise it advances the
                    // text.
                    if (GameController.Instance.player.inputHandler.playerActions.FireMove.WasPressed || GameController.Instance.player.inputHandler.playerActions.Fire.WasPressed || Input.GetMouseButtonUp(0))
                    {
                        if (isConfirmActive)
                        {
                            ConfirmSelectOption();
                        }
                        else
                        {
                            DisplayNextSentence();
                        }
                    }
                }

                if (isConfirmActive)
                {
                    // Power or Escape forces decline.
                    if (GameController.Instance.player.inputHandler.playerActions.Power.WasPressed || GameController.Instance.player.inputHandler.playerActions.Escape.WasPressed)
                    {
                        ConfirmSelectOption(false);
                    }
                }
                break;
            default:
                break;
        }

        
    }

    public void StartDialogueConfirm(Dialogue dialogue, bool initialState, GameObject _callerObject)
    {
        if (isDialogueActive || GameController.Instance.currentGameState == GameStateType.inDialog)
        {
            return;
        }

        // Stops the player's run animation before the box opens.
        GameController.Instance.player.states.anim.SetFloat("Speed", 0f);

        // Flags are set before StartDialogue and no dialogue caller is passed, so the result
        // reaches callerObject only through ConfirmSelected.
        endConfirm = true;
        currentConfirmState = initialState;
        callerObject = _callerObject;
        StartDialogue(dialogue, null);
    }

    public void StartDialogue(Dialogue dialogue, GameObject _dialogueCallerObject = null)
    {
        if (isDialogueActive || GameController.Instance.currentGameState == GameStateType.inDialog)
        {
            return;
        }

        GameController.Instance.player.states.anim.SetFloat("Speed", 0f);

        // DOKill(true) completes earlier tweens first so they can't overwrite the alpha. With an
        // image, it fades in over 1 s after 0.5 s; without one, it is hidden at once.
        if (dialogue.image != null)
        {
            dialogImg.gameObject.SetActive(true);
            dialogImg.sprite = dialogue.image;
            dialogImg.DOKill(true);
            dialogImg.DOFade(0f, 0f);
            dialogImg.DOFade(1f, 1f).SetDelay(0.5f);
        }
        else
        {
            dialogImg.DOKill(true);
            dialogImg.DOFade(0f, 0f);
        }
        

        isDialogueActive = true;
        isDialogueReady = false;
        dialogueCallerObject = _dialogueCallerObject;
        GameController.Instance.currentGameState = GameStateType.inDialog;

        // SetUpdate(true) makes the slide ignore timeScale, so it runs even while time is stopped.
        dialogBlock.DOAnchorPosY(-325, 0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
        nameText.text = LanguageManager.Instance.GetTextValue(dialogue.name);
        // Cleared so sentences left from an earlier dialogue are dropped.
        sentences.Clear();
        foreach (string sentence in dialogue.sentences)
        {
            sentences.Enqueue(LanguageManager.Instance.GetTextValue(sentence));
        }

        DOVirtual.DelayedCall(.25f, () =>
        {
            isDialogueReady = true;
        });

        // The first sentence starts at once; isDialogueReady gates only input.
        DisplayNextSentence();
    }

    public void DisplayNextSentence()
    {
        // While the confirm shows, presses choose an option instead of advancing the text.
        if(isConfirmActive)
        {
            return;
        }
        AudioManager.instance.Play("SplatButton");

        if (!inAnimation)
        {
            // When the queue is empty, a confirm dialogue stays open waiting for the choice and
            // any other dialogue ends.
            if (sentences.Count == 0)
            {
                if (!endConfirm)
                {
                    EndDialogue();
                }
                return;
            }

            continueBtn.gameObject.SetActive(false);
            string sentence = sentences.Dequeue();
            lastSentence = sentence;
            // Stopping first keeps only one typing coroutine running.
            StopAllCoroutines();
            StartCoroutine(TypeSentence(sentence));
        }
        else
        {
            // A press during typing stops it and shows the full sentence; if this was the last one
            // of a confirm dialogue, the options appear now, otherwise the continue marker does.
            StopAllCoroutines();
            dialogueText.text = string.Empty;
            dialogueText.text = lastSentence;
            inAnimation = false;
            if (endConfirm && sentences.Count == 0)
            {
                Confirm();
            }
            else
            {
                continueBtn.gameObject.SetActive(true);
            }            
        }
    }

    void EndDialogue()
    {
        isDialogueActive = false;
        GameController.Instance.currentGameState = GameStateType.inGame;
        // Sets timeScale to 1 whatever it was before.
        Time.timeScale = 1f;

        dialogBlock.DOAnchorPosY(-1500, 0.25f).SetUpdate(true).OnComplete(() =>
        {

        });

        if (dialogueCallerObject != null)
        {
            // BroadcastMessage reaches DialogueEnded methods on the caller and all its children.
            dialogueCallerObject.BroadcastMessage("DialogueEnded");
            dialogueCallerObject = null;
        }
    }                 

    IEnumerator TypeSentence(string sentence)
    {
        dialogueText.text = string.Empty;
        inAnimation = true;
        
        // Text between '<' and '>' is appended without waiting, so a tag never shows half-typed
        // and costs one frame, at its closing '>'. For example, '<b>Hi</b>' takes 4 frames: one
        // per tag and one per letter.
        bool isTag = false;
        foreach (char letter in sentence.ToCharArray())
        {
            if (letter == '<')
            {
                isTag = true;
            }
            else if (letter == '>')
            {
                isTag = false;
            }
            dialogueText.text += letter;
            if (!isTag)
            {
                yield return null;
            }
        }

        // At the end of the last sentence, a confirm dialogue shows its options instead of the
        // continue marker.
        if (endConfirm && sentences.Count == 0)
        {
            Confirm();
        }
        else
        {
            continueBtn.gameObject.SetActive(true);
        }
        dialogueText.text = sentence;
        inAnimation = false;
    }



    void Confirm()
    {
        isConfirmActive = true;
        confirmBlock.gameObject.SetActive(true);
        accept.enabled = currentConfirmState;
        decline.enabled = !accept.enabled;
    }

    void ConfirmChangeOption()
    {
        // Flips the choice and keeps currentConfirmState in step with the visible option.
        currentConfirmState = accept.enabled = !accept.enabled;
        decline.enabled = !accept.enabled;
    }

    void ConfirmSelectOption()
    {
        if (!isConfirmActive)
        {
            return;
        }

        // Cleared at once so further presses during the punch animation can't select again.
        isConfirmActive = false;
        RectTransform targetOption;
        if (currentConfirmState)
        {
            accept.enabled = true;
            decline.enabled = false;
            targetOption = accept.rectTransform;
        }
        else
        {
            accept.enabled = false;
            decline.enabled = true;
            targetOption = decline.rectTransform;
        }

        // After the punch, it resets the scale, ends the dialogue, hides the options and
        // broadcasts the choice to the caller: true for accept, false for decline.
        targetOption.DOPunchScale(new Vector2(0.5f, 0.5f), 0.5f, 10).SetLoops(1, LoopType.Yoyo).OnComplete(() =>
        {
            targetOption.localScale = new Vector3(1f, 1f, 1f);

            endConfirm = false;
            EndDialogue();
            confirmBlock.gameObject.SetActive(false);
            callerObject.BroadcastMessage("ConfirmSelected", currentConfirmState);
            callerObject = null;
        });
    }

    /// <summary>
    /// Public entry that forces a choice; it is ignored unless the confirm is showing.
    /// </summary>
    public void ConfirmSelectOption(bool option)
    {
        if(isConfirmActive)
        {
            AudioManager.instance.Play("SplatButton");

            currentConfirmState = option;
            ConfirmSelectOption();
        }
        
    }
}
