/*
 * Advances the tutorial by one step when the player's own GameObject enters, then destroys this
 * trigger so it does not fire again afterwards.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    public TutorialController tutorial;

    private void OnTriggerEnter(Collider col) {
        if (GameController.Instance.player != null) {
            if (col.gameObject == GameController.Instance.player.gameObject) {
                tutorial.NextStep();
                Destroy(gameObject);
            }
        }
    }
}
