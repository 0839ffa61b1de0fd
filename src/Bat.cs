/*
 * Controls one bat that stays in place until Launch detaches it and aims it at the player's
 * current position. From then on it flies straight at a speed of 6 units per second and destroys
 * itself after 5 seconds. On contact it damages a Character or destroys a bullet that is not
 * tagged Player, and it removes itself in either case.
 */
using UnityEngine;
using DG.Tweening;

public class Bat : MonoBehaviour
{
    public float batDamage;
    float speed = 6;
    public GameObject hitFX;

    bool launched;


    void Start()
    {
        
    }

    void Update()
    {
        if (launched) {
            transform.Translate(Vector3.forward * speed * Time.deltaTime);
        }
    }

    private void OnTriggerEnter(Collider other) {
        // The bat ignores colliders that share its own tag, Demon-tagged colliders and objects on
        // layer 2.
        if (other.CompareTag(tag))
            return;

        if (other.CompareTag("Demon"))
            return;

        if (other.gameObject.layer == 2) // IGNORE RAYCAST LAYER
            return;

        Character target = other.GetComponent<Character>();
        if (target != null) {
            target.HitBy(HitType.contact, transform);
            // Halving the defense doubles the damage compared with acid rain, for example 20 /
            // (0.5 * 4) = 10.
            float damageToGive = (GameController.Instance.player.plCharacter.powerDamage / (0.5f * target.defense));
            if (GameController.Instance.player.plCharacter.myPetIA.CanDo("petAppleDefense"))
                damageToGive *= 2;
            target.DoDamage(damageToGive, true);
            AudioManager.instance.Play("PlayerHitted");
            Instantiate(hitFX, other.transform.position, other.transform.rotation);
            // Cancels the pending DestroyTimer before the bat is destroyed here.
            CancelInvoke();
            Destroy(gameObject);
        }
        else {
            IBullet bullet = other.GetComponent<IBullet>();
            
            if (bullet != null && !bullet.tag.Equals("Player")) {
                bullet.OnObjectDestroy();
                AudioManager.instance.Play("PlayerHitted");
                Instantiate(hitFX, other.transform.position, other.transform.rotation);
                CancelInvoke();
                Destroy(gameObject);
            }
        }
    }

    public void Launch() {
        // Detaching lets the bat move on its own instead of turning with the gang.
        transform.SetParent(null);

        // With no player, the bat is detached but never flies and no timer is set.
        if (GameController.Instance.player != null) {
            transform.rotation = Quaternion.LookRotation(GameController.Instance.player.transform.position - transform.position);
            Invoke("DestroyTimer", 5f);
            launched = true;
        }
    }

    public void DestroyTimer() {
        Destroy(gameObject);
    }
}
