/*
 * When the player enters its trigger, this object shows its floating info and registers itself as
 * the player's interactible target; leaving hides the info and clears the target. Activating it
 * equips the player's skin and opens a two-page dialogue of lifetime statistics read from the save
 * data. The text is written in Spanish or English depending on the saved language setting.
 */
using UnityEngine;

public class Cementery : IInteractible
{
    public InGameInfo myInfo;

    Dialogue statsDialogue;

    private void Start()
    {
        // The player is frozen as soon as this object starts, with both movement and actions
        // turned off.
        GameController.Instance.player.states.canMove = false;
        GameController.Instance.player.states.canActions = false;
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

    public override void ActiveAction()
    {
        GameController.Instance.player.skinManager.Equip();

        statsDialogue = new Dialogue();
        statsDialogue.name = "cementery";
        // The saved total is in seconds. For example, 3725 s gives TotalMinutes 62.08, which
        // becomes "62:05". Minutes are not wrapped into hours, so 7500 s shows "125:00".
        System.TimeSpan t = System.TimeSpan.FromSeconds(GameController.Instance.persistenceController.saveData.totalGameTime);
        string answer = string.Format("{0:D2}:{1:D2}", (int)t.TotalMinutes, t.Seconds);

        statsDialogue.sentences = new string[2];

        // Only the exact string "es" selects Spanish; any other value, including "es-ES", falls
        // through to English.
        if (GameController.Instance.persistenceController.saveSettings.language.Equals("es"))
        {
            statsDialogue.sentences[0] = "Has muerto " + GameController.Instance.persistenceController.saveData.nbDied + " veces." +
                                        "\nHas jugado durante " + answer + " minutos.";
            statsDialogue.sentences[1] = "Has matado a " + GameController.Instance.persistenceController.saveData.totalEnemiesDefeated + " enemigos." +
                                        "\nHas ganado " + GameController.Instance.persistenceController.saveData.totalEyecoins + " ojonedas.";
        }
        else
        {
            statsDialogue.sentences[0] = "You have died " + GameController.Instance.persistenceController.saveData.nbDied + " times." +
                                        "\nYou have played for " + answer + " minutes.";
            statsDialogue.sentences[1] = "You have killed " + GameController.Instance.persistenceController.saveData.totalEnemiesDefeated + " enemies." +
                                        "\nYou have won " + GameController.Instance.persistenceController.saveData.totalEyecoins + " eyecoins.";
        }


        GameController.Instance.hudManager.dialogManager.StartDialogue(statsDialogue, null);
    }
}
