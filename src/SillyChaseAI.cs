/*
 * Melee chaser. In each physics step it turns toward the player and pushes its rigidbody forward.
 * When it touches the player it kills itself, then the base contact hit runs. Any hit stops its
 * movement for stuckByDamageTime seconds.
 */
using UnityEngine;

public class SillyChaseAI : BaseAI
{
    public float stuckByDamageTime;

    public bool lookEnemy = true;
    public float speed = 5f;
    public float rotateSpeed = 3f;
    public bool canMove = true;

    private bool stuckedByHit;
    private float currStuckedByHitTime;
    private Rigidbody rb;

    public override void Start()
    {
        base.Start();
        rb = GetComponent<Rigidbody>();
    }

    public override void Update()
    {
        base.Update();

        // While stuck, canMove is forced to false until the timer reaches stuckByDamageTime. Then
        // the flag and the timer reset and movement resumes.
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
    }

    public override void OnCollisionEnter(Collision collision)
    {
        if (GameController.Instance.player != null && collision.gameObject.CompareTag(GameController.Instance.player.tag))
        {
            stuckedByHit = true;
            currStuckedByHitTime = 0;
            myChar.DoDamage(myChar.currentHP, true); //Kill zombie if collide with player
        }
        // This is called for every collision. The base method checks the player tag itself.
        base.OnCollisionEnter(collision);
    }

    private void FixedUpdate()
    {
        if (myChar.isStunned)
        {
            // A stunned enemy stops and skips turning for this step.
            rb.velocity = transform.forward * 0;
            return;
        }
        if (GameController.Instance.player != null)
        {
            Vector3 playerPosition = GameController.Instance.player.transform.position;
            playerPosition.y = transform.position.y;
            Quaternion lookRotation = Quaternion.LookRotation(playerPosition - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.fixedDeltaTime * rotateSpeed);
        }

        // When canMove is false the velocity is not set here, so it keeps its last value instead
        // of being zeroed.
        if (canMove)
        {
            rb.velocity = transform.forward * speed;
        }
    }

    public override void Hitted(bool ignoreStuck = false)
    {
        // ignoreStuck lets a caller land a hit without stopping the enemy's movement.
        if (!ignoreStuck)
        {
            stuckedByHit = true;
        }
    }
}
