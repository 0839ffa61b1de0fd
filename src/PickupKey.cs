/*
 * Pooled key drop, returned under "Key". It scatters on spawn and pulses before expiring. After
 * 0.25 s it is pulled toward the player within 3 units. It returns to the pool when collected or
 * when lifetime runs out.
 */
using UnityEngine;
using DG.Tweening;

public class PickupKey : MonoBehaviour, IPooledObject
{
    public int value;

    Rigidbody rb;
    bool enablePick;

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
        // Each axis gets -1, 0 or 1 times 0 to 99, so the key flies along an axis, a diagonal, or
        // stays put.
        rb.AddForce(new Vector3(Random.Range(-1, 2) * Random.Range(0, 100), 0, Random.Range(-1, 2) * Random.Range(0, 100)));
        Invoke("EnablePick", .25f);
        Invoke("TimeupDestroy", lifetime);
    }

    void Update()
    {
        if (enablePick) {
            if (GameController.Instance.player) {
                if (Vector3.Distance(transform.position, GameController.Instance.player.transform.position) < 3f) {
                    // Velocity scales with distance: 2 units away with baseSpeed 4 gives 14 units
                    // per second.
                    rb.velocity = (GameController.Instance.player.transform.position - transform.position) * (GameController.Instance.player.states.baseSpeed + 3f);
                }
            }
        }
    }

    /// <summary>
    /// Collection adds value to the character's keys. OnObjectDestroy then cancels the pending
    /// timeout before pooling.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (GameController.Instance.player != null) {
            if (other.CompareTag(GameController.Instance.player.tag)) {
                if (other.gameObject == GameController.Instance.player.gameObject) {
                    GameController.Instance.player.plCharacter.AddKeys(value);
                    OnObjectDestroy();
                }
            }
        }
    }

    public void OnObjectDestroy()
    {
        CancelInvoke();
        transform.DOKill();
        enablePick = false;
        GetComponent<BoxCollider>().isTrigger = false;
        // The collider is made solid and enablePick cleared, so a reused key waits for its next
        // EnablePick before being pulled or collected.
        ObjectPooler.Instance.EnqueueToPool("Key", this.gameObject);
    }

    void EnablePick()
    {
        GetComponent<BoxCollider>().isTrigger = true;
        enablePick = true;
    }

    void TimeupDestroy()
    {
        OnObjectDestroy();
    }
}
