using UnityEngine;
using UnityEngine.Events;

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
