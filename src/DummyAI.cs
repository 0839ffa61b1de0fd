/*
 * A training dummy. On player contact it plays the hit reaction and can push the player back, but
 * it deals no contact damage. Hitted refills its HP to full.
 */
using UnityEngine;

public class DummyAI : BaseAI
{

    public override void OnCollisionEnter(Collision collision)
    {
        // This override does not call base.OnCollisionEnter, so there is no contact damage and no
        // CorrosiveHatred self-damage.
        if(collision.gameObject.CompareTag(GameController.Instance.player.tag)) {
            Character characterHit = collision.gameObject.GetComponent<Character>();
            if(characterHit != null) {
                characterHit.HitBy(HitType.contact, transform);
                if (myChar.contactImpulseForce > 0)
                {
                    ContactPoint contactPoint = collision.contacts[0];
                    Vector3 hitDir = characterHit.transform.position - contactPoint.point;
                    hitDir.y = 0;
                    characterHit.GetComponent<Rigidbody>().AddForce(hitDir.normalized * myChar.contactImpulseForce, ForceMode.Impulse);
                }
            }
        }
    }

    public override void Hitted(bool ignoreStuck = false)
    {
        // HP is restored on every hit, so the dummy's health never stays lowered after Hitted
        // runs.
        myChar.currentHP = myChar.maxHP;
    }

}
