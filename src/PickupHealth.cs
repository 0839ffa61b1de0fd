/*
 * Health drop that scatters, pulses before expiring, and is destroyed rather than pooled, either
 * after lifetime or on pickup. Touching the player heals a quarter of max HP, increased by the
 * Alchemist tree value taken as a percentage.
 */
using UnityEngine;
using DG.Tweening;

public class PickupHealth : MonoBehaviour, IPooledObject
{
    public float value;

    Rigidbody rb;

    [Range(5f, 20f)]
    public float lifetime = 5f;

    void Start()
    {
        OnObjectSpawn();
    }

    public void OnObjectSpawn()
    {
        rb = GetComponent<Rigidbody>();
        // The pulse starts at lifetime minus 3 s; with the Inspector range of 5 to 20, that is at
        // least 2 s in.
        transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.125f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetDelay(lifetime - 3f);
        transform.DOLocalRotate(new Vector3(0, 90, 0f), 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        // Integer Random.Range(-1,2) gives -1, 0 or 1 per axis, so the push is along x, along z,
        // diagonal or none, with strength 0 to 99.
        rb.AddForce(new Vector3(Random.Range(-1, 2) * Random.Range(0, 100), 0, Random.Range(-1, 2) * Random.Range(0, 100)));
        Invoke("EnablePick", .25f);
        Invoke("TimeupDestroy", lifetime);
    }

    void OnTriggerEnter(Collider other)
    {
        if (GameController.Instance.player != null) {
            if (other.CompareTag(GameController.Instance.player.tag)) {
                if (other.gameObject == GameController.Instance.player.gameObject) {
                    float hp = GameController.Instance.player.plCharacter.maxHP * 0.25f;
                    // For example, maxHP 200 gives a base of 50, and a tree value of 20 adds 10,
                    // for 60 healed.
                    hp = hp + (hp * UpgradesManager.Instance.CalculateTreeValue(UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Alchemist))) / 100f;
                    GameController.Instance.player.plCharacter.DoHealth(hp);
                    OnObjectDestroy();
                }
            }
        }
    }

    public void OnObjectDestroy()
    {
        CancelInvoke();
        transform.DOKill();
        Destroy(this.gameObject);
    }

    void EnablePick()
    {
        GetComponent<BoxCollider>().isTrigger = true;
    }

    void TimeupDestroy()
    {
        OnObjectDestroy();
    }
}
