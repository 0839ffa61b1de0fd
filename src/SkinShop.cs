/*
 * The skin shop keeper, with an extra closed switch. The first activation always plays the intro,
 * even when closed. When the intro ends, a closed shop shows closedDialogue and an open one opens
 * the skin shop after a short unscaled delay. Later activations show closedDialogue if closed, or
 * open the shop with a vocal otherwise.
 */
using UnityEngine;
using DG.Tweening;

public class SkinShop : IInteractible
{
    public Dialogue startDialogue;
    public Dialogue closedDialogue;
    public InGameInfo myInfo;

    /// <summary>
    /// Set from the Inspector; this class only reads it and never changes it.
    /// </summary>
    public bool closed;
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
        else if (closed)
        {
            // closedDialogue is started with no owner object, unlike the intro.
            GameController.Instance.hudManager.dialogManager.StartDialogue(closedDialogue, null);
        }
        else
        {
            // The unscaled delay and the isOpened check follow the same pattern as the other
            // shops.
            DOVirtual.DelayedCall(0.125f, delegate
            {
                if (HellgateHud.Instance.skinUpgrades.isOpened == false)
                {
                    AudioManager.instance.Play("OrangelaVocals");
                    HellgateHud.Instance.skinUpgrades.OpenShop();
                }
            }, true);
        }
    }

    public void DialogueEnded()
    {
        started = true; 

        // Right after the intro, a closed shop chains straight into the closed message instead of
        // opening the panel.
        if(closed)
        {
            GameController.Instance.hudManager.dialogManager.StartDialogue(closedDialogue, null);
        }
        else
        {
            DOVirtual.DelayedCall(0.125f, delegate
            {
                if (HellgateHud.Instance.skinUpgrades.isOpened == false)
                {
                    HellgateHud.Instance.skinUpgrades.OpenShop();
                }
            }, true);
        }
    }
}
