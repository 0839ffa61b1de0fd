/*
 * A chaser that keeps its distance, with a two-state machine. It stays idle until the player is
 * within atkDistance. Attack then plays the Attack animation, and events in
 * SillyChaseDistanceAIEvents set chargingAttack and inAttack, which keep it in attack and control
 * its movement. FixedUpdate uses distance bands: approach when beyond stoppingDistance, stop
 * between the two distances, and back away inside retreatDistance. A dizzy enemy faces away from
 * the player and its speed is scaled. Hits and player contact stop its movement for
 * stuckByDamageTime seconds.
 */
using UnityEngine;

public class SillyChaseDistanceAI : BaseAI
{
    public float atkDistance;
    public float stoppingDistance, retreatDistance;
    public float stuckByDamageTime;
    public bool chargingAttack, inAttack;

    private bool inAttackDistance;

    public bool lookEnemy = true;
    public float speed = 5f;
    public float rotateSpeed = 3f;
    public bool canMove = true;
    public bool canRotate = true;

    private bool stuckedByHit;
    private float currStuckedByHitTime;
    /// <summary>
    /// Cached once in Start. FixedUpdate does nothing while it is null, and with Unity's equality
    /// check that also covers a destroyed player.
    /// </summary>
    private Transform player;
    private Rigidbody rb;
    private bool canFire = true;

    public override void Start()
    {
        base.Start();
        player = GameController.Instance.player.transform;
        rb = GetComponent<Rigidbody>();
    }

    public override void Update()
    {
        base.Update();

        if (stuckedByHit)
        {
            currStuckedByHitTime += Time.deltaTime;
            if (currStuckedByHitTime >= stuckByDamageTime)
            {
                stuckedByHit = false;
                currStuckedByHitTime = 0;
                canMove = true;
            }
            else
            {
                canMove = false;
            }
        }
        // This runs after base.Update in the same frame. So canFire is set back to true right away
        // unless an animation event has already set chargingAttack or inAttack.
        if (!canFire && !chargingAttack && !inAttack)
        {
            canFire = true;
        }
    }

    public override void OnCollisionEnter(Collision collision)
    {
        if (GameController.Instance.player != null && collision.gameObject.CompareTag(GameController.Instance.player.tag))
        {
            stuckedByHit = true;
            currStuckedByHitTime = 0;
        }
        base.OnCollisionEnter(collision);
    }

    private void FixedUpdate()
    {
        if (player == null)
        {
            return;
        }
        if (myChar.isStunned)
        {
            anim.SetFloat("Speed", 0);
            return;
        }
        if (canRotate && !myChar.isStunned && GameController.Instance.player != null)
        {
            Vector3 playerPosition = player.position;
            playerPosition.y = transform.position.y;
            Quaternion lookRotation = Quaternion.LookRotation(playerPosition - transform.position);
            // When dizzy, the target rotation points away from the player.
            if (myChar.isDizzy)
            {
                lookRotation = Quaternion.LookRotation(transform.position - playerPosition);
            }
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.fixedDeltaTime * rotateSpeed);
        }
        // inAttack lets the enemy move during the dash even while canMove is false because it is
        // stuck. While charging, velocity is left unchanged.
        if (!chargingAttack && (inAttack || canMove))
        {
            float speedMod = 1;
            if (myChar.isDizzy)
            {
                speedMod = myChar.dizzySpeedPerc;
            }
            // Example with stoppingDistance 4 and retreatDistance 2: at 5 it moves forward, at 3
            // it stops, and at 1 it backs away. At exactly 4 or 2 no branch runs and the velocity
            // is left unchanged.
            if (Vector3.Distance(transform.position, player.position) > stoppingDistance)
            {
                rb.velocity = transform.forward * speed * speedMod;
                anim.SetFloat("Speed", 1 * speedMod);
            }
            else if (Vector3.Distance(transform.position, player.position) < stoppingDistance && Vector3.Distance(transform.position, player.position) > retreatDistance)
            {
                rb.velocity = Vector3.zero;
                anim.SetFloat("Speed", 0);
            }
            else if (Vector3.Distance(transform.position, player.position) < retreatDistance)
            {
                // It backs away at 1.5 times speed along its own negative forward.
                rb.velocity = transform.forward * -1 * (speed + speed * 0.5f) * speedMod;
                anim.SetFloat("Speed", 1 * speedMod);
            }
        }
        else
        {
            anim.SetFloat("Speed", 0);
        }

    }

    public override void GetPerceptions()
    {
        // This is false when there is no player, and stunned or dizzy enemies never count as in
        // range.
        inAttackDistance = GameController.Instance.player != null && Vector3.Distance(transform.position, GameController.Instance.player.transform.position) <= atkDistance;
        if (myChar.isStunned || myChar.isDizzy)
        {
            inAttackDistance = false;
        }
    }

    public override void BehaviourTree()
    {
        if (currStateAI == StateAI.idle)
        {
            if (inAttackDistance)
            {
                currStateAI = StateAI.attack;
            }
        }
        else if (currStateAI == StateAI.attack)
        {
            // The enemy only goes back to idle when no charge or dash is running, so an attack
            // that has started always finishes.
            if (!inAttackDistance && !chargingAttack && !inAttack)
            {
                currStateAI = StateAI.idle;
            }
        }

        DoState();
    }

    private void DoState()
    {
        switch (currStateAI)
        {
            case StateAI.idle:
                break;
            case StateAI.attack:
                DoAttack();
                break;
            default:
                break;
        }
    }

    private void DoAttack()
    {
        if (canFire)
        {
            canFire = false;
            anim.Play("Attack");
        }
    }


    public override void Hitted(bool ignoreStuck = false)
    {
        if (!ignoreStuck)
        {
            stuckedByHit = true;
        }
    }
}
