/*
 * Keeps one scene-wide list of pickup items and returns the first whose type and id both match, or
 * null when none does.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickupDatabaseController : MonoBehaviour
{
    public List<PickupItem> pickupItems;

    static PickupDatabaseController instance = null;
    public static PickupDatabaseController Instance { get { return instance; } }

    /// <summary>
    /// Later copies destroy their GameObject so the static instance stays the first one awakened.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
    }

    public PickupItem GetPickupitemFromTypeAndId(ItemType type, int id)
    {
        PickupItem result = pickupItems.Find(delegate (PickupItem item)
        {
            return item.type == type && item.id == id;
        });

        return result;
    }
}
