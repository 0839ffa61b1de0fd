/*
 * Chasing shooter enemy AI. Update counts down a random idle wait taken from rate and then
 * switches to attack; DoAttack, once within stoppingDistance, plays AttackPrepare and halts
 * movement. AttackShoot and EndAttack, forwarded by SillyChaseShootAIEvents, then fire shootNb
 * bullets and return to idle. FixedUpdate separately turns toward the player and sets velocity by
 * distance, while hits and player contact pause movement for a short time.
 */
using UnityEngine;

public class SillyChaseShootAI : BaseAI
{
    public bool lookEnemy = true;
    public float speed = 5;
    public float rotateSpeed = 3;
    public float stuckByDamageTime = 0.5f;
    /// <summary>
    /// Minimum and maximum seconds of idle time between attacks, rolled anew after each wait.
    /// </summary>
    public Vector2 rate;
    /// <summary>
    /// Distance bands used by FixedUpdate: beyond stoppingDistance the enemy chases, between
    /// retreatDistance and stoppingDistance it stands, and inside retreatDistance it backs away;
    /// DoAttack also fires only inside stoppingDistance.
    /// </summary>
    public float stoppingDistance;
    public float retreatDistance;
    public string bulletTagName;
    public float bulletSpeed;
    public float damage;

    public bool canMove = true;
    public int shootNb = 3;
    private int currShot;
    /// <summary>
    /// False from the start of an attack until EndAttack, which also keeps movement off after a hit
    /// freeze ends.
    /// </summary>
    private bool canFire = true;
    private bool inAttackDistance;
    private float currFireTime;
    private float nextFireTime;
    private bool stuckedByHit;
    private float currStuckedByHitTime;

    private Transform player;
    private Rigidbody rb;

    public override void Start()
    {
        base.Start();
        player = GameController.Instance.player.transform;
        rb = GetComponent<Rigidbody>();
        nextFireTime = Random.Range(rate.x, rate.y);
    }

    public override void Update()
    {
        base.Update();
        // Being hit or touching the player freezes movement for stuckByDamageTime; afterwards
        // canMove takes canFire's value, so it stays off while an attack is running.
        if (stuckedByHit)
        {
            currStuckedByHitTime += Time.deltaTime;
            if (currStuckedByHitTime >= stuckByDamageTime)
            {
                stuckedByHit = false;
                currStuckedByHitTime = 0;
                canMove = canFire;
            }
            else
                canMove = false;
        }

        // The attack timer runs only while idle; reaching the rolled wait switches to attack,
        // where DoState calls DoAttack.
        if (currStateAI == StateAI.idle)
        {
            currFireTime += Time.deltaTime;

            if (currFireTime >= nextFireTime)
            {
                currFireTime = 0;
                nextFireTime = Random.Range(rate.x, rate.y);
                currStateAI = StateAI.attack;
            }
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

    void FixedUpdate()
    {
        // Stunned enemies neither turn nor move, and their velocity is left as it was.
        if (myChar.isStunned)
        {
            anim.SetFloat("Speed", 0);
            return;
        }

        if (player != null)
        {
            Vector3 relativePos = player.position;
            relativePos.y = transform.position.y;
            Quaternion toRotation = Quaternion.LookRotation(relativePos - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, toRotation, Time.fixedDeltaTime * rotateSpeed);
        }

        if (canMove)
        {
            if (player == null)
                return;

            var speedPerc = 1f;
            if (myChar.isDizzy)
            {
                speedPerc = myChar.dizzySpeedPerc;
            }

            if (Vector3.Distance(transform.position, player.position) > stoppingDistance)
            {
                rb.velocity = transform.forward * speed * speedPerc;

                anim.SetFloat("Speed", 1);
            }
            else if (Vector3.Distance(transform.position, player.position) < stoppingDistance && Vector3.Distance(transform.position, player.position) > retreatDistance)
            {
                rb.velocity = Vector3.zero;

                anim.SetFloat("Speed", 0);
            }
            else if (Vector3.Distance(transform.position, player.position) < retreatDistance)
            {
                // The retreat runs backwards at 1.5 times speed: speed 5 with a dizzy factor of
                // 0.5 gives 3.75. At exactly stoppingDistance or retreatDistance no branch runs
                // and the velocity is kept.
                rb.velocity = transform.forward * -1 * (speed + speed * 0.5f) * speedPerc;

                anim.SetFloat("Speed", 1);
            }
        }
        else
        {
            anim.SetFloat("Speed", 0);
        }
    }

    #region FSM

    public override void BehaviourTree()
    {
        DoState();
    }

    private void DoState()
    {
        switch (currStateAI)
        {
            case StateAI.attack:
                DoAttack();
                break;
            default:
                break;
        }
    }

    private void DoAttack()
    {
        // The attack state persists while the enemy is stunned, dizzy or out of range, so DoAttack
        // retries on each call.
        if (myChar.isStunned || myChar.isDizzy)
            return;
        if (player == null)
            return;

        if (canFire)
        {
            if (Vector3.Distance(transform.position, player.position) <= stoppingDistance)
            {
                canFire = false;
                StartAttack();
            }
        }
    }

    #endregion FSM

    public override void Hitted(bool ignoreStuck = false)
    {
        if(!ignoreStuck)
            stuckedByHit = true;
    }

    public void StartAttack()
    {
        anim.Play("AttackPrepare");
        canMove = false;
    }

    /// <summary>
    /// Each call fires one bullet and plays AttackShoot until shootNb shots are out; the next call
    /// resets the count and plays AttackFinish.
    /// </summary>
    public void AttackShoot()
    {
        if (GameController.Instance.player == null)
            return;

        if (currShot < shootNb)
        {
            AudioManager.instance.Play("Shoot");

            var bullet = ObjectPooler.Instance.SpawnFromPool(bulletTagName,
                    new Vector3(transform.position.x, GameController.Instance.player.transform.position.y, transform.position.z) + transform.forward, transform.rotation);
            // The bullet takes this enemy's layer and tag, is spawned at the player's height one
            // unit ahead, and gets OnObjectSpawn only after its speed and damage are set.
            bullet.layer = gameObject.layer;
            bullet.tag = tag;

            var bulletBase = bullet.GetComponent<IBullet>();
            bulletBase.tagName = bulletTagName;
            bulletBase.speed = bulletSpeed;
            bulletBase.damage = damage;

            bulletBase.OnObjectSpawn();

            currShot++;

            anim.Play("AttackShoot");
        }
        else
        {
            currShot = 0;
            anim.Play("AttackFinish");
        }
    }

    public void EndAttack()
    {
        // Restores movement and firing and returns to idle, which restarts the wait before the
        // next attack.
        canMove = true;
        canFire = true;
        currStateAI = StateAI.idle;
    }
}
