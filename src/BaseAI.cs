/*
 * Shared enemy behaviour. Each frame it runs the overridable GetPerceptions and BehaviourTree
 * hooks, then, if the character is infectious, makes one nearby ally bleed. LateUpdate then pins
 * the enemy's height to the player's height plus offset. Contact with the player-tagged object
 * calls the player's hit reaction, deals contact damage and can push the player back. An optional
 * spawn animation raises the enemy from below ground while its collider and this component stay
 * disabled. Subclasses fill in GetPerceptions, BehaviourTree and Hitted and must call base.Start,
 * which sets myChar.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class BaseAI : MonoBehaviour
{
    [Header("Base values")]
    public int weaponId;
    [HideInInspector]
    public IWeapon mainWeapon;

    public StateAI currStateAI;
    [HideInInspector]
    public EnemyCharacter myChar;
    public Animator anim;
    public bool startAnimation = true;

    public Vector3 offset;

    /// <summary>
    /// One reused buffer. Every GetNearestAlly call clears and refills it, and GetNearestAllies
    /// returns this same list, so its contents change on the next call.
    /// </summary>
    private List<EnemyCharacter> allies = new List<EnemyCharacter>();

    public virtual void Start()
    {
        myChar = GetComponent<EnemyCharacter>();

        if (weaponId > 0)
        {
            SetMainWeapon(weaponId);
        }
        if (startAnimation)
        {
            StartAnimation();
        }
    }

    public virtual void Update()
    {
        GetPerceptions();
        BehaviourTree();

        if (myChar.isInfectious)
        {
            // This runs every frame. An ally that stays within 1 unit has its bleeding set again
            // on each frame.
            EnemyCharacter nearAlly = GetNearestAlly(1f);
            if (nearAlly != null)
            {
                nearAlly.SetBleedingState(3f, myChar.bleedingDamage, true);
            }
        }
    }

    private void LateUpdate()
    {
        if (GameController.Instance.player != null)
        {
            // This runs after Update, so it overrides any vertical movement the physics step gave
            // the enemy this frame.
            transform.position = new Vector3(transform.position.x, GameController.Instance.player.transform.position.y + offset.y, transform.position.z);
        }
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        if(GameController.Instance.player != null && collision.gameObject.CompareTag(GameController.Instance.player.tag)) {
            Character characterHit = collision.gameObject.GetComponent<Character>();
            if(characterHit != null) {
                characterHit.HitBy(HitType.contact, transform);
                characterHit.DoDamage(myChar.contactDamage);
                // Once the CorrosiveHatred tree upgrade has any level, the enemy takes 2 damage
                // itself on every player contact.
                if (UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.CorrosiveHatred).currentLevel > 0)
                {
                    myChar.DoDamage(2);
                }
                if (myChar.contactImpulseForce > 0)
                {
                    // The knockback direction goes from the first contact point to the character
                    // that was hit, with y set to 0 so the push stays on the ground.
                    ContactPoint contactPoint = collision.contacts[0];
                    Vector3 hitDir = characterHit.transform.position - contactPoint.point;
                    hitDir.y = 0;
                    characterHit.GetComponent<Rigidbody>().AddForce(hitDir.normalized * myChar.contactImpulseForce, ForceMode.Impulse);
                }

            }
        }
    }

    public void SetMainWeapon(int newWeaponId)
    {
        // The old weapon instance is destroyed before the new one replaces it.
        if (mainWeapon != null)
        {
            Destroy(mainWeapon.gameObject);
        }
        // mainWeapon briefly holds the database entry. It is then replaced by the component on the
        // new copy, so a later Destroy removes the copy. If the lookup returns null, mainWeapon
        // stays null.
        mainWeapon = ItemDatabaseController.Instance.GetWeaponFromId(newWeaponId);
        if (mainWeapon != null)
        {
            GameObject weapon = Instantiate(mainWeapon.gameObject, transform);
            weapon.layer = gameObject.layer;
            weapon.tag = tag;
            mainWeapon = weapon.GetComponent<IWeapon>();
        }
    }

    public virtual void GetPerceptions()
    {

    }

    public virtual void BehaviourTree()
    {

    }

    public virtual void Hitted(bool ignoreStuck = false)
    {

    }


    public EnemyCharacter GetNearestAlly(float distance)
    {
        EnemyCharacter nearestAlly = null;

        allies.Clear();
        // Only colliders on layer 10 are checked.
        int myLayerMask = 1 << 10;
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, distance, myLayerMask);
        foreach (var hitCollider in hitColliders)
        {
            // The enemy's own object is skipped, and only objects with this object's tag count as
            // allies.
            if (hitCollider.gameObject != gameObject && hitCollider.CompareTag(tag))
            {
                EnemyCharacter newChar = hitCollider.GetComponent<EnemyCharacter>();
                // The Contains check stops a character with several colliders from being added
                // twice. Infectious characters are never returned.
                if (newChar != null && !allies.Contains(newChar) && !newChar.isInfectious)
                {
                    allies.Add(newChar);
                }
            }
        }
        if (allies.Count > 0)
        {
            // The result is the first ally collected in overlap order. The list is not sorted by
            // distance.
            nearestAlly = allies[0];
        }
        return nearestAlly;
    }

    public List<EnemyCharacter> GetNearestAllies(float distance)
    {
        // Called only to refill the shared allies list. Its single-ally return value is ignored.
        GetNearestAlly(distance);
        return allies;
    }

    private void StartAnimation()
    {
        // Turning off this component also stops LateUpdate, so the height snap does not fight the
        // rising tween.
        GetComponent<Collider>().enabled = false;
        enabled = false;
        transform.position = transform.position - Vector3.up * 2f;
        // With no player, no tween is started, so nothing here turns the collider or the component
        // back on.
        if (GameController.Instance.player != null)
        {
            // The enemy rises over 1 to 2 seconds with a bounce ease, then waits 0.5 seconds
            // before turning its collider and component back on.
            transform.DOMoveY(GameController.Instance.player.transform.position.y + offset.y, Random.Range(1f, 2f), false).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                DOVirtual.DelayedCall(0.5f, () =>
                {
                    GetComponent<Collider>().enabled = true;
                    enabled = true;
                });
            });
        }
    }

    public enum StateAI { idle, attack };
}
