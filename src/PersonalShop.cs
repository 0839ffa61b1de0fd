/*
 * A personal-upgrades shop keeper built on the same pattern as the other shops. The first
 * activation plays an intro dialogue tied to this gameObject. DialogueEnded marks it started and
 * opens the personal upgrade shop after a short unscaled delay. Later activations open the shop
 * directly with a vocal. Because started is public, it can be preset in the Inspector to skip the
 * intro.
 */
using UnityEngine;
using DG.Tweening;

public class PersonalShop : IInteractible
{
    public Dialogue startDialogue;
    public InGameInfo myInfo;

    public bool started;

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
        if (!started)
        {
            AudioManager.instance.Play("LolaVocals");
            GameController.Instance.hudManager.dialogManager.StartDialogue(startDialogue, gameObject);
        }
        else
        {
            // The delay ignores time scale. The isOpened check stops a second press from reopening
            // a shop that is already showing.
            DOVirtual.DelayedCall(0.125f, delegate
            {
                if (HellgateHud.Instance.personalUpgrades.isOpened == false)
                {
                    AudioManager.instance.Play("LolaVocals");
                    HellgateHud.Instance.personalUpgrades.OpenShop();
                }
            }, true);
        }
    }

    public void DialogueEnded()
    {
        started = true;

        // Reaching this after the intro opens the shop without playing the vocal.
        DOVirtual.DelayedCall(0.125f, delegate
        {
            if (HellgateHud.Instance.personalUpgrades.isOpened == false)
            {
                HellgateHud.Instance.personalUpgrades.OpenShop();
            }
        }, true);
    }
}
