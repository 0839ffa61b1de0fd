/*
 * A timed energy drop. On spawn it is pushed sideways, spun continuously, made collectable after
 * 0.25 s by turning its collider into a trigger, and destroyed after lifetime seconds. From
 * lifetime minus 3 seconds it pulses in scale as a warning. Touching the player restores a quarter
 * of max energy plus the Alchemist percentage bonus, then destroys the drop.
 */
using UnityEngine;
using DG.Tweening;

public class PickupEnergy : MonoBehaviour, IPooledObject
{
    public float value;

    Rigidbody rb;

    [Range(5f, 20f)]
    public float lifetime = 5f;

    private void Start()
    {
        OnObjectSpawn();
    }

    public void OnObjectSpawn()
    {
        rb = GetComponent<Rigidbody>();

        // The minimum lifetime of 5 s makes this delay at least 2 s. The pulse loops forever, so
        // DOKill has to stop it before destruction.
        transform.DOScale(new Vector3(.5f, .5f, .5f), .125f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetDelay(lifetime - 3);

        transform.DOLocalRotate(new Vector3(0, 90, 0), 1f, RotateMode.Fast).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        // The integer Random.Range calls give -1, 0 or 1 times 0 to 99 on each axis. The push per
        // axis is therefore between -99 and 99, and it may be zero.
        rb.AddForce(new Vector3(Random.Range(-1, 2) * Random.Range(0, 100), 0, Random.Range(-1, 2) * Random.Range(0, 100)));
        Invoke("EnablePick", .25f);
        Invoke("TimeupDestroy", lifetime);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (GameController.Instance.player != null)
        {
            if (other.CompareTag(GameController.Instance.player.tag) && other.gameObject == GameController.Instance.player.gameObject)
            {
                // For example, maxEnergy 80 gives 20. An Alchemist value of 50 adds 10, for 30 in
                // total.
                float amount = GameController.Instance.player.plCharacter.maxEnergy * .25f;
                amount += (amount * UpgradesManager.Instance.CalculateTreeValue(UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Alchemist)) / 100);
                GameController.Instance.player.plCharacter.DoEnergy(amount);
                OnObjectDestroy();
            }
        }
    }

    public void OnObjectDestroy()
    {
        // Cancels the pending EnablePick and TimeupDestroy calls and kills the looping tweens
        // before the object goes away.
        CancelInvoke();
        transform.DOKill(false);
        Destroy(gameObject);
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
