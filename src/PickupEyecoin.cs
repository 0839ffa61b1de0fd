/*
 * Pooled coin drop, returned to the pool under "EyecoinContainer" instead of being destroyed.
 * OnObjectSpawn, also called from Start, sets a random yaw, a spin tween and an optional push. It
 * enables pickup after 0.75 s and schedules a timed return after lifetime. Once pickable, Update
 * pulls the coin toward a nearby player, and touching the player adds value as eyecoins.
 */
using UnityEngine;
using DG.Tweening;

public class PickupEyecoin : MonoBehaviour, IPooledObject
{
    public int value;

    Rigidbody rb;
    bool enablePick;

    [Range(0, 20f)]
    public float lifetime = 5f;

    public bool magnet = true;

    float magnetRadious = 3f;

    void Start()
    {
        OnObjectSpawn();
    }

    public void OnObjectSpawn()
    {
        rb = GetComponent<Rigidbody>();

        transform.rotation = Quaternion.Euler(new Vector3(0, Random.Range(0, 360), 0));

        if (lifetime > 0) {
            // The shrink pulse starts 3 s before lifetime ends; with lifetime 5 it begins at 2 s.
            // A lifetime of 0 skips both the pulse and the timed return, so the coin stays until
            // collected.
            transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.125f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetDelay(lifetime - 3f);
        }

        transform.DOLocalRotate(new Vector3(0, 90, 0f), 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);

        if (magnet) {
            rb.AddForce(transform.forward * Random.Range(0, 100));
        }

        Invoke("EnablePick", 0.75f);

        if (lifetime > 0) {
            Invoke("TimeupDestroy", lifetime);
        }

        magnetRadious = 3f;

        // The radius is reset to 3 before doubling, so a reused coin does not keep doubling. It is
        // 6 with that pet skill.
        if (GameController.Instance.player.plCharacter.myPetIA.CanDo("petBananaSkillPower")) {
            magnetRadious *= 2;
        }
    }

    void Update()
    {
        if (magnet && enablePick) {
            if (GameController.Instance.player) {
                if (Vector3.Distance(transform.position, GameController.Instance.player.transform.position) < magnetRadious) {
                    // Velocity is proportional to the offset, so the coin moves fastest at the
                    // edge of the radius and slows as it closes in.
                    rb.velocity = (GameController.Instance.player.transform.position - transform.position) * (GameController.Instance.player.states.baseSpeed + 3f);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (enablePick) {
            if (GameController.Instance.player != null) {
                if (other.CompareTag(GameController.Instance.player.tag)) {
                    if (other.gameObject == GameController.Instance.player.gameObject) {
                        GameController.Instance.player.plCharacter.AddEyecoins(value);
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
        // The collider turns solid again, so a reused coin lands physically until EnablePick makes
        // it a trigger.
        GetComponent<BoxCollider>().isTrigger = false;
        ObjectPooler.Instance.EnqueueToPool("EyecoinContainer", this.gameObject);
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
