/*
 * Holds a ring of bats that spins around the player and follows them. It ends when its lifetime
 * runs out or when no bat is left alive. Ending resets the power's cooldown, fires every surviving
 * bat at the player's position and destroys the gang.
 */
using UnityEngine;
using DG.Tweening;

public class BatGang : MonoBehaviour
{
    public BatsPower myPower;
    public Bat[] bats;
    float batTime;
    float currTime;
    bool batEnabled;
    int currBatCount;

    // Start is called before the first frame update
    void Start()
    {
        // Adds 90 degrees every second, in a loop that never stops, until EndBatGang kills the
        // tween.
        transform.DORotate(new Vector3(0, 90, 0), 1, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
    }

    // Update is called once per frame
    void Update()
    {
        if (batEnabled) {
            currTime += Time.deltaTime;
            if (currTime > batTime) {
                EndBatGang();
            }

            int aliveBatCount = 0;
            foreach (Bat bat in bats) {
                // Bats that were destroyed on impact compare equal to null under Unity's rules, so
                // they are not counted.
                if (bat != null) {
                    aliveBatCount++;
                }
            }

            if (aliveBatCount <= 0) {
                EndBatGang();
            }
            
            transform.position = GameController.Instance.player.transform.position;
        }
    }

    public void StartBatGang(float lifeTime) {
        batTime = lifeTime;
        currTime = 0;
        foreach (Bat bat in bats) {
            bat.gameObject.SetActive(true);
        }
        batEnabled = true;
    }

    public void EndBatGang() {
        // Makes the power ready to use again as soon as the gang ends, whatever time is left on
        // the cooldown.
        myPower.CancelCooldown();
        transform.DOKill();
        batEnabled = false;
        foreach (Bat bat in bats) {
            if (bat != null) {
                bat.Launch();
            }
        }
        Destroy(gameObject);
    }
}
