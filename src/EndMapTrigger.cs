/*
 * When the player enters this trigger, it locks their input and moves the save one lap forward.
 * After lap 3 the lap goes back to 1 and the world goes up by one. It then saves, and either
 * reloads WoodMap or opens the game-completed menu.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class EndMapTrigger : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerEnter(Collider col) {
        if (GameController.Instance.player != null) {
            if (col.gameObject == GameController.Instance.player.gameObject) {
                GameController.Instance.player.states.canActions = false;
                GameController.Instance.player.states.canMove = false;
                GameController.Instance.player.canControl = false;

                GameController.Instance.persistenceController.saveData.lap += 1;
                // For example, lap 3 in world 1 becomes lap 4, then wraps to lap 1 in world 2.
                if (GameController.Instance.persistenceController.saveData.lap > 3) {
                    GameController.Instance.persistenceController.saveData.lap = 1;
                    GameController.Instance.persistenceController.saveData.world += 1;
                }
                GameController.Instance.SaveData();

                // While the world is 1 or lower, the screen fades to white over 1 second and the
                // scene loads after 1.25 seconds.
                if (GameController.Instance.persistenceController.saveData.world <= 1) {
                    ScreenFx.Instance.FadeIn(1.0f, Color.white);
                    DOVirtual.DelayedCall(1.25f, () => {
                        SceneManager.LoadScene("WoodMap");
                    });
                } else {
                    GameController.Instance.hudManager.gameCompletedMenu.StartGameCompletedMenu();
                }
            }
        }
    }
}
