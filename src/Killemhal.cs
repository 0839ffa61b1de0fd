/*
 * The run-start NPC. On scene start it fades in from black and may play a tutorial or key-tutorial
 * dialogue, while player actions stay disabled. Activating it shows a confirm dialogue that offers
 * the run for the player's eyecoins minus a FriendPrice upgrade discount. Confirming charges the
 * price, sets startingGame and plays the end dialogue. When that dialogue ends, DialogueEnded
 * freezes the player and plays the portal animation. After 1 s OpenPortal fades to white, and 2 s
 * later StartGame saves and loads the lottery scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Killemhal : IInteractible
{
    public Dialogue tutorialDialogue;
    public Dialogue tutorialKeyDialogue;
    public Dialogue confirmDialogue;
    public Dialogue endDialogue;

    public InGameInfo myInfo;

    public Animator anim;

    /// <summary>
    /// Inspector flag that skips the opening tutorial dialogue and the movement freeze that goes
    /// with it.
    /// </summary>
    [Header("For debug")]
    public bool startDialogueCompleted;

    /// <summary>
    /// Becomes true once the run is confirmed. It blocks further activations and makes
    /// DialogueEnded skip both tutorial branches.
    /// </summary>
    bool startingGame;

    private void Start()
    {
        ScreenFx.Instance.FadeTo(0, Color.black, 0, 1);
        GameController.Instance.currentGameState = GameStateType.inGame;
        GameController.Instance.player.states.canActions = false;
        if(!startDialogueCompleted)
        {
            GameController.Instance.player.states.canMove = false;
            // Movement stays off for the one-second delay, then StartDialogue turns it back on
            // whether or not a dialogue was shown.
            Invoke("StartDialogue", 1f);
            ScreenFx.Instance.FadeOut(1f, Color.black);
        }
        else
        {
            ScreenFx.Instance.FadeOut(1f, Color.black);
        }
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == GameController.Instance.player.gameObject)
        {
            myInfo.FadeIn();
            GameController.Instance.player.targetManager.interactibleTarget = this;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == GameController.Instance.player.gameObject)
        {
            myInfo.FadeOut();
            GameController.Instance.player.targetManager.interactibleTarget = null;
        }
    }

    void StartDialogue()
    {
        // The basic tutorial takes priority. The key tutorial is shown only after it, and only if
        // the player is already holding at least one key.
        if (GameController.Instance.persistenceController.saveData.tutorialCompleted == false)
        {
            GameController.Instance.hudManager.dialogManager.StartDialogue(tutorialDialogue, gameObject);
            
        }
        else if(GameController.Instance.persistenceController.saveData.tutorialKeyCompleted == false 
                && GameController.Instance.player.plCharacter.currKeys > 0)
        {
            GameController.Instance.hudManager.dialogManager.StartDialogue(tutorialKeyDialogue, gameObject);
        }

        GameController.Instance.player.states.canMove = true;
    }

    private void StartGame()
    {
        GameController.Instance.SaveData();
        SceneManager.LoadScene("LotteryEquip");
    }

    public override void ActiveAction()
    {
        AudioManager.instance.Play("KillemhalVocals");

        // The vocal above still plays on every press, even after the run has started.
        if (startingGame)
        {
            return;
        }

        anim.Play("Idle2");
        if (GameController.Instance.player.plCharacter.currEyecoins <= 0)
        {
            confirmDialogue.sentences[0] = "killemhalAltEntry";
        }
        else
        {
            string entry = SmartLocalization.LanguageManager.Instance.GetTextValue("killemhalEntry");
            // This is integer arithmetic, so the discount truncates and the price rounds up. For
            // example, 250 coins at 20 gives 250 - 5000/100 = 200, and 7 coins at 15 gives 7 -
            // 105/100 = 6. The "#" placeholder in the localized entry text is replaced with this
            // number.
            int price = GameController.Instance.player.plCharacter.currEyecoins -
                        (GameController.Instance.player.plCharacter.currEyecoins * (UpgradesManager.Instance.CalculateTreeValue(
                            UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.FriendPrice))) / 100);
            confirmDialogue.sentences[0] = entry.Replace("#", price.ToString());
        }

        GameController.Instance.hudManager.dialogManager.StartDialogueConfirm(confirmDialogue, false, gameObject);
    }

    public void ConfirmSelected(bool confirmed)
    {
        if(confirmed)
        {
            // Recomputes the price the same way as ActiveAction, so the amount charged matches the
            // amount shown in the confirm dialogue.
            int price = GameController.Instance.player.plCharacter.currEyecoins -
                        (GameController.Instance.player.plCharacter.currEyecoins *
                            (UpgradesManager.Instance .CalculateTreeValue(
                                        UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.FriendPrice))) / 100);
            GameController.Instance.player.plCharacter.AddEyecoins(-price);
            startingGame = true;
            GameController.Instance.hudManager.dialogManager.StartDialogue(endDialogue, gameObject);
            myInfo.FadeOut();
        }
    }

    public void DialogueEnded()
    {

        // The !startingGame guard means the end dialogue after a confirmation always reaches the
        // portal sequence, even if a tutorial flag is still unset. Each tutorial branch saves its
        // flag and returns without starting the run.
        if (!startingGame && GameController.Instance.persistenceController.saveData.tutorialCompleted == false)
        {
            GameController.Instance.persistenceController.saveData.tutorialCompleted = true;
            GameController.Instance.SaveData();
            return;
        }
        else if (!startingGame && GameController.Instance.persistenceController.saveData.tutorialKeyCompleted == false
                && GameController.Instance.player.plCharacter.currKeys > 0)
        {
            GameController.Instance.persistenceController.saveData.tutorialKeyCompleted = true;
            GameController.Instance.SaveData();
            return;
        }

        startingGame = true;
        GameController.Instance.currentGameState = GameStateType.inCinematic;
        GameController.Instance.player.states.canMove = false;
        GameController.Instance.player.states.canActions = false;

        anim.Play("OpenPortal");
        // The portal animation gets 1 s before OpenPortal. OpenPortal then fades to white over 2 s
        // before the scene change, so the scene changes 3 s after the end dialogue finishes.
        Invoke("OpenPortal", 1f);
    }

    public void OpenPortal()
    {
        AudioManager.instance.Play("KillemhalSummon");
        ScreenFx.Instance.FadeIn(2f, Color.white);
        Invoke("StartGame", 2f);
    }
}
