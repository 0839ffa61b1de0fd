/*
 * A pet-upgrades shop keeper. The first activation plays the intro dialogue with this gameObject.
 * DialogueEnded sets started and, after 0.125 s of unscaled time, opens the pet upgrade shop if it
 * is not already open. Later activations go straight to the shop with a vocal. The started flag is
 * private and not saved, so it resets with the object.
 */
using UnityEngine;
using DG.Tweening;

public class PetShop : IInteractible
{
    public Dialogue startDialogue;
    public Dialogue closedDialogue;
    public InGameInfo myInfo;

    bool started;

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
            AudioManager.instance.Play("OrangelaVocals");
            GameController.Instance.hudManager.dialogManager.StartDialogue(startDialogue, gameObject);
        }
        else
        {
            // The unscaled 0.125 s delay runs the open after the current input has been handled.
            // isOpened prevents a duplicate open.
            DOVirtual.DelayedCall(0.125f, delegate
            {
                if (HellgateHud.Instance.petUpgrades.isOpened == false)
                {
                    AudioManager.instance.Play("OrangelaVocals");
                    HellgateHud.Instance.petUpgrades.OpenShop();
                }
            }, true);
        }
    }

    public void DialogueEnded()
    {
        started = true;

        // Follows the same delayed open as the repeat path above, but without the vocal.
        DOVirtual.DelayedCall(0.125f, delegate
        {
            if (HellgateHud.Instance.petUpgrades.isOpened == false)
            {
                HellgateHud.Instance.petUpgrades.OpenShop();
            }
        }, true);
    }
}
