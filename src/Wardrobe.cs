/*
 * A wardrobe that swings its door transforms to Y 270 when the player enters its trigger and to Y
 * 130 on exit, each over 1 s. Like the shops, the first activation plays an intro. DialogueEnded
 * marks it started and opens the wardrobe view of the skin upgrades panel. It checks the same
 * skinUpgrades.isOpened flag that SkinShop uses, so neither opens while that panel is already
 * showing.
 */
using UnityEngine;
using DG.Tweening;

public class Wardrobe : IInteractible
{
    public Dialogue startDialogue;
    public Dialogue closedDialogue;
    public Transform[] door;
    public InGameInfo myInfo;

    bool started;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == GameController.Instance.player.gameObject)
        {
            myInfo.FadeIn();
            GameController.Instance.player.targetManager.interactibleTarget = this;
            foreach(Transform tr in door)
            {
                // Kills any running door tween first, so entering mid-close does not leave two
                // rotations fighting on the same transform.
                tr.DOKill(false);
                tr.DORotate(new Vector3(0, 270, 0), 1f);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == GameController.Instance.player.gameObject)
        {
            myInfo.FadeOut();
            GameController.Instance.player.targetManager.interactibleTarget = null;
            foreach (Transform tr in door)
            {
                tr.DOKill(false);
                // DORotate sets world Euler angles, so these targets are absolute and not relative
                // to the current angle.
                tr.DORotate(new Vector3(0, 130, 0), 1f);
            }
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
            // After the intro, each press waits 0.125 s of unscaled time, then plays the vocal and
            // opens the wardrobe if the panel is closed.
            DOVirtual.DelayedCall(0.125f, delegate
            {
                if (HellgateHud.Instance.skinUpgrades.isOpened == false)
                {
                    AudioManager.instance.Play("OrangelaVocals");
                    HellgateHud.Instance.skinUpgrades.OpenWardrobe();
                }
            }, true);
        }
    }

    public void DialogueEnded()
    {
        started = true;

        // The first open happens straight after the intro dialogue, and it plays no vocal.
        DOVirtual.DelayedCall(0.125f, delegate
        {
            if (HellgateHud.Instance.skinUpgrades.isOpened == false)
            {
                HellgateHud.Instance.skinUpgrades.OpenWardrobe();
            }
        }, true);
    }
}
