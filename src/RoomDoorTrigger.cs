/*
 * Raises onFire when a collider with the player's tag enters this trigger, and only when a handler
 * is subscribed.
 */
using System;
using UnityEngine;

public class RoomDoorTrigger : MonoBehaviour
{
    public CardinalType cardinal;

    public event Action onFire;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(GameController.Instance.player.tag) && onFire != null)
        {
            onFire();
        }
    }
}
