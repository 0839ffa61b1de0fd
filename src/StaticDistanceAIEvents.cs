/*
 * Forwards StartAttack to the assigned StaticDistanceAI, which fires the bullet ring; EndAttack
 * does nothing here.
 */
using UnityEngine;

public class StaticDistanceAIEvents : MonoBehaviour
{
    public StaticDistanceAI aiController;
    private float originalSpeed;
    private bool canBePushed = false;

    public void StartAttack()
    {
        aiController.StartAttack();
    }

    public void EndAttack()
    {
    }
}
