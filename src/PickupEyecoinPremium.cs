/*
 * Premium coin variant, pooled under "EyecoinContainerPremium", with no lifetime and no pull
 * radius. After 1 s it is pulled toward the player every frame from any distance. Touching the
 * player adds value as premium eyecoins and returns the coin to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class PickupEyecoinPremium : MonoBehaviour, IPooledObject
{
    public int value;

    Rigidbody rb;
    bool enablePick;


    void Start()
    {
        OnObjectSpawn();
    }

    public void OnObjectSpawn()
    {
        rb = GetComponent<Rigidbody>();

        transform.rotation = Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0));

        transform.DOLocalRotate(new Vector3(0, 90, 0f), 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);

        rb.AddForce(transform.forward * Random.Range(0, 100));

        Invoke("EnablePick", 1f);
    }

    void Update()
    {
        if (enablePick && GameController.Instance.player != null) {
            // For example, 2 units away with finalSpeed 5 gives 2 × (5 + 3) = 16 units per second,
            // falling as the gap shrinks.
            rb.velocity = (GameController.Instance.player.transform.position - transform.position) * (GameController.Instance.player.states.finalSpeed + 3);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (enablePick) {
            if (GameController.Instance.player != null) {
                if (other.CompareTag(GameController.Instance.player.tag)) {
                    if (other.gameObject == GameController.Instance.player.gameObject) {
                        GameController.Instance.player.plCharacter.AddEyecoinsPremium(value);
                        OnObjectDestroy();
                    }
                }
            }
        }
    }

    public void OnObjectDestroy()
    {
        CancelInvoke();
        transform.DOKill();
        enablePick = false;
        // The collider stays solid until EnablePick, so the coin cannot be collected during its
        // launch.
        GetComponent<BoxCollider>().isTrigger = false;
        ObjectPooler.Instance.EnqueueToPool("EyecoinContainerPremium", this.gameObject);
    }

    void EnablePick()
    {
        GetComponent<BoxCollider>().isTrigger = true;
        enablePick = true;
    }
}
