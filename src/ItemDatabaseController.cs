/*
 * Keeps one scene-wide item list and finds entries by type and id, casting weapon and power
 * matches to their subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDatabaseController : MonoBehaviour
{
    public List<IItem> items;

    static ItemDatabaseController instance = null;
    public static ItemDatabaseController Instance { get { return instance; } }

    /// <summary>
    /// The first instance to wake becomes the shared one; any later copy destroys its whole
    /// GameObject.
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

    public IWeapon GetWeaponFromId(int id)
    {
        // Find returns the first match or null, and casting null gives null; a match that is not
        // an IWeapon throws.
        IWeapon result = (IWeapon)items.Find(delegate (IItem item)
        {
            return item.type == ItemType.weapon && item.id == id;
        });

        return result;
    }

    public IPower GetPowerFromId(int id)
    {
        IPower result = (IPower)items.Find(delegate (IItem item)
        {
            return item.type == ItemType.power && item.id == id;
        });

        return result;
    }

    public IItem GetItemFromTypeAndId(ItemType type, int id)
    {
        IItem result = items.Find(delegate (IItem item)
        {
            return item.type == type && item.id == id;
        });

        return result;
    }
}
