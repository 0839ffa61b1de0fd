/*
 * Forwards AttackShoot and EndAttack calls from its own GameObject to the assigned
 * SillyChaseShootAI.
 */
using UnityEngine;

public class SillyChaseShootAIEvents : MonoBehaviour
{
    public SillyChaseShootAI aiController;

    public void AttackShoot()
    {
        aiController.AttackShoot();
    }

    public void EndAttack()
    {
        aiController.EndAttack();
    }
}
