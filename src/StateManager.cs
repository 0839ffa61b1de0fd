/*
 * Turns input values into movement, turning and firing each physics step. It also holds the
 * canMove and canActions flags that powers and hits switch on and off. A hit stops movement for
 * stuckByDamageTime seconds. Tick does nothing else when time is paused or the game is not in the
 * inGame state.
 */
using UnityEngine;

public class StateManager : MonoBehaviour
{
    public float baseSpeed = 10;
    public float finalSpeed;

    [Header("Inputs (for debug")]
    public float vertical;
    public float horizontal; 
    public float moveAmount;
    public Vector3 moveDir;
    public float fireAmount;
    public Vector3 fireDir;

    public Animator anim;

    PlayerManager plManager;
    Rigidbody rb;

    public float stuckByDamageTime = 0.5f;
    
    bool stuckedByHit;
    float currStuckedByHitTime;
    public bool canMove = true;
    public bool canActions = true;

    public void Init(PlayerManager _plManager) {
        plManager = _plManager;
        rb = GetComponent<Rigidbody>();
        finalSpeed = baseSpeed;
    }

    public void Tick(float delta) {
        // The stun timer keeps counting before the pause checks, so a stun still wears off while
        // paused.
        if (stuckedByHit) {
            currStuckedByHitTime += delta;
            if (currStuckedByHitTime >= stuckByDamageTime) {
                stuckedByHit = false;
                currStuckedByHitTime = 0;
                // Sets canMove to true when the stun ends, whatever set it to false before.
                canMove = true;
            }
            else {
                canMove = false;
            }
        }

        if (Time.timeScale <= float.Epsilon)
            return;

        if (GameController.Instance.currentGameState != GameStateType.inGame) {
            return;
        }

        moveDir.y = 0;
        if (canMove) { 
            // For example, a speed of 10 with half input gives a velocity of 5 in the move
            // direction.
            rb.velocity = moveDir * (finalSpeed * moveAmount);
            anim.SetFloat("Speed", moveAmount);
        }
        else {
            anim.SetFloat("Speed", 0);
        }

        fireDir.y = 0;
        // With no aim input, the player faces the way they move, and if that is also zero, the way
        // they already face. This keeps LookRotation from getting a zero vector.
        if (fireAmount <= 0)
            fireDir = moveDir;

        if (fireDir == Vector3.zero)
            fireDir = transform.forward;

        if (canMove || canActions) {
            Quaternion targetRotation = Quaternion.LookRotation(fireDir);
            transform.rotation = targetRotation;
        }

        if (fireAmount > 0 && canActions) {
            plManager.plCharacter.currWeapon.Fire();
        }
    }

    public void DoPower() {
        if (GameController.Instance.currentGameState != GameStateType.inGame) {
            return;
        }
        // Does nothing if no power is equipped or actions are blocked.
        if (plManager.plCharacter.currPower != null && canActions) {
            plManager.plCharacter.currPower.Power();
        }
    }




    public void Hitted(bool ignoreStuck = false) {
        if (!ignoreStuck) {
            stuckedByHit = true;
        }
    }
    
}
