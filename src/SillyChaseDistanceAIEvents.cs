/*
 * Receivers for the charge attack's animation events, expected in the order InitAttack,
 * StartAttack, StopAttack, EndAttack. InitAttack saves speed and the push flag and starts
 * charging. StartAttack dashes at double speed and double contact damage with rotation locked.
 * StopAttack puts those values back and spawns the impact effect. EndAttack releases movement.
 */
using DG.Tweening;
using UnityEngine;

public class SillyChaseDistanceAIEvents : MonoBehaviour
{
    public SillyChaseDistanceAI aiController;
    public GameObject fxEndAttack;

    private float originalSpeed;
    private bool canBePushed;

    public void InitAttack()
    {
        // The saved values are put back in StopAttack. A second InitAttack before StopAttack would
        // overwrite them with the already changed values.
        canBePushed = aiController.myChar.canBePushed;
        originalSpeed = aiController.speed;
        aiController.chargingAttack = true;
        aiController.myChar.canBePushed = false;
    }

    public void StartAttack()
    {
        aiController.chargingAttack = false;
        aiController.inAttack = true;
        aiController.canRotate = false;
        aiController.speed = originalSpeed * 2;
        // Matched by the halving in StopAttack. For example, contact damage 5 becomes 10 during
        // the dash and 5 again after it.
        aiController.myChar.contactDamage = aiController.myChar.contactDamage * 2;
    }

    public void StopAttack()
    {
        aiController.myChar.canBePushed = canBePushed;
        aiController.speed = originalSpeed;
        // chargingAttack is set again so the enemy stays in place, with no velocity writes, in
        // attack state, until EndAttack clears it.
        aiController.chargingAttack = true;
        aiController.inAttack = false;
        aiController.canRotate = true;
        aiController.myChar.contactDamage = aiController.myChar.contactDamage / 2;
        GameObject fx = Instantiate(fxEndAttack, transform.position + (Vector3.up * 0.25f), Quaternion.Euler(90, 0, 0));
        if (aiController.myChar.isBoss)
        {
            // The effect is shown at five times its size for boss characters.
            fx.transform.localScale = new Vector3(5, 5, 5);
        }
    }

    public void EndAttack()
    {
        aiController.canMove = true;
        aiController.canRotate = true;
        aiController.chargingAttack = false;
    }

    public void FloorHit()
    {
        GameObject fx = Instantiate(fxEndAttack, transform.position + (Vector3.up * 0.25f), Quaternion.Euler(90, 0, 0));
        if (aiController.myChar.isBoss)
        {
            fx.transform.localScale = new Vector3(5, 5, 5);
        }
    }
}
