/*
 * Component holding an item's id, name, description and type.
 */
using UnityEngine;

public class IItem : MonoBehaviour
{
    [Header("Item Data")]
    public int id;
    public string itemName;
    public string itemDescription;
    public ItemType type;
}
