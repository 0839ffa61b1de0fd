/*
 * Abstract MonoBehaviour base; each subclass here implements ActiveAction as its interaction.
 */
using UnityEngine;

public abstract class IInteractible : MonoBehaviour
{
    public abstract void ActiveAction();
}
