/*
 * Forwards StartAttack and EndAttack to the assigned StaticDistanceAtkAI, switching its damage
 * area on and off.
 */
using UnityEngine;

public class StaticDistanceAtkAIEvents : MonoBehaviour
{
    public StaticDistanceAtkAI aiController;
    private float originalSpeed;
    private bool canBePushed = false;

    public void StartAttack()
    {
        aiController.StartAttack();
    }

    public void EndAttack()
    {
        aiController.EndAttack();
    }
}
