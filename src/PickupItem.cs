/*
 * Item placed in the level. It looks up its data by type and id at Start and spins in world space.
 * On touching the player it hands that item to the character and destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class PickupItem : MonoBehaviour
{
    public ItemType type;
    public int id;
    IItem itemData;

    void Start()
    {
        // Data is resolved once here, so changing type or id afterwards has no effect on what is
        // given.
        itemData = ItemDatabaseController.Instance.GetItemFromTypeAndId(type, id);
        transform.DORotate(new Vector3(0, 90, 0f), 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
    }

    void OnTriggerEnter(Collider other)
    {
        if (GameController.Instance.player != null) {
            if (other.CompareTag(GameController.Instance.player.tag)) {
                if (other.gameObject == GameController.Instance.player.gameObject) {
                    GameController.Instance.player.plCharacter.SetItem(itemData);
                    Destroy(this.gameObject);
                }
            }
        }
    }
}
