/*
 * Receivers for the boss's animation events. The end events (AngryOver, EndSummon, EndJump,
 * EndAttack) turn rotation and movement back on and turn godmode off after an action. JumpDamage
 * and LaunchBullet pass on to the boss methods that deal the damage.
 */
using DG.Tweening;
using UnityEngine;

public class PeachassTreeAIEvents : MonoBehaviour
{
    public PeachassTreeAI aiController;

    private float originalSpeed;
    private bool canBePushed;


    public void AngryOver()
    {
        aiController.canRotate = true;
        aiController.myChar.godmode = false;
        aiController.canMove = true;
    }

    public void EndSummon()
    {
        aiController.canRotate = true;
        aiController.myChar.godmode = false;
        aiController.canMove = true;
    }
    public void JumpDamage()
    {
        aiController.DoJumpDamage();
    }

    public void EndJump()
    {
        aiController.canRotate = true;
        aiController.myChar.godmode = false;
        aiController.canMove = true;
    }
    public void LaunchBullet()
    {
        aiController.DoBulletAttack();
    }
    public void EndAttack()
    {
        aiController.canRotate = true;
        aiController.myChar.godmode = false;
        aiController.canMove = true;
    }

    /// <summary>
    /// Only rotation is turned back on, so the boss keeps turning while it stays in place. The fan
    /// uses 30° spacing and a speedMod of 1, so each bullet moves at speed 5.
    /// </summary>
    public void AgonyFire(int qty)
    {
        aiController.canRotate = true;
        aiController.BulletFire(qty, 30, 1);
    }

}
