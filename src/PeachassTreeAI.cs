/*
 * Boss AI. In FixedUpdate it turns toward the player and moves by setting its rigidbody velocity.
 * Each time the rate cooldown runs out, BehaviourTree picks an action that depends on the current
 * phase: summon minions, jump attack or bullet fan. currState moves up a phase as the HP fraction
 * drops below 0.75, 0.5, 0.25 and 0.125. After phase 3 the boss freezes and plays Agony. Every
 * action only starts an animation, locks movement and rotation, and turns on godmode. Animation
 * events in PeachassTreeAIEvents then deal the damage and unlock movement. A separate minionRate
 * timer also spawns single minions.
 */
using UnityEngine;
using DG.Tweening;

public class PeachassTreeAI : BaseAI
{
    public float atkDistance;

    public float rate;
    public bool chargingAttack, inAttack;

    public string bulletName;

    public GameObject jumpDamageObj;

    public float minionRate;
    public GameObject minionPrefab;
    /// <summary>
    /// This minion timer runs every frame, no matter which phase or action is active.
    /// </summary>
    private float currMinionTime;

    [Header("Public for debug")]
    public int currState;
    public float distanceToPlayer;

    public bool lookEnemy = true;
    public float speed = 5f;
    public float rotateSpeed = 3f;
    public bool canMove = true;
    public bool canRotate = true;

    /// <summary>
    /// canFire starts false, so the first action waits for the rate value set in the Inspector.
    /// </summary>
    private bool canFire;

    private float currTime;
    private Rigidbody rb;

    public override void Start()
    {
        base.Start();
        rb = GetComponent<Rigidbody>();
    }

    public override void Update()
    {
        base.Update();

        // The cooldown only counts while canFire is false and goes back to 0 once it reaches rate.
        if (!canFire)
        {
            currTime += Time.deltaTime;
            if (currTime >= rate)
            {
                currTime = 0;
                canFire = true;
            }
        }

        currMinionTime += Time.deltaTime;
        // If minionRate is 0 or less, a minion is created every frame.
        if(currMinionTime >= minionRate)
        {
            currMinionTime = 0;
            CreateMinion();
        }

        // These are separate ifs checked in order, so a big drop can pass more than one phase in
        // one frame. For example, a drop from 80% to 40% HP takes currState from 0 to 1 and then
        // to 2.
        if(currState == 0 && (myChar.currentHP/myChar.maxHP) < 0.75f)
        {
            ChangeState();
        }
        if (currState == 1 && (myChar.currentHP / myChar.maxHP) < 0.5f)
        {
            ChangeState();
        }
        if (currState == 2 && (myChar.currentHP / myChar.maxHP) < 0.25f)
        {
            ChangeState();
        }
        if (currState == 3 && (myChar.currentHP / myChar.maxHP) < 0.125f)
        {
            ChangeState();
        }
    }

    public override void OnCollisionEnter(Collision collision)
    {
        if (GameController.Instance.player != null && collision.gameObject.CompareTag(GameController.Instance.player.tag))
        {
            // Speed is set to 4 on contact. In phase 0 nothing else changes speed, so 4 stays. In
            // later phases the next action resets it.
            speed = 4f;
            base.OnCollisionEnter(collision);
        }
    }

    private void FixedUpdate()
    {
        if (canRotate && GameController.Instance.player != null)
        {
            Vector3 playerPosition = GameController.Instance.player.transform.position;
            playerPosition.y = transform.position.y;
            Quaternion lookRotation = Quaternion.LookRotation(playerPosition - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.fixedDeltaTime * rotateSpeed);
        }

        // While an action has movement locked, velocity is set to zero and the idle speed goes to
        // the animator.
        if (canMove)
        {
            rb.velocity = transform.forward * speed;
            anim.SetFloat("Speed", 1);
        }
        else
        {
            rb.velocity = Vector3.zero;
            anim.SetFloat("Speed", 0);
        }
    }

    public override void GetPerceptions()
    {
        if (GameController.Instance.player != null)
        {
            distanceToPlayer = Vector3.Distance(transform.position, GameController.Instance.player.transform.position);
        }
    }

    public override void BehaviourTree()
    {
        // Needing canMove means no new action starts while an anger or action animation still has
        // movement locked.
        if (canFire && canMove)
        {
            if (currState == 0)
            {
                // These are integer ranges that leave out the maximum, so phase 0 waits 6 to 9
                // seconds. Phases 1, 2 and 3 use 4–6, 3–6 and 2–5.
                rate = Random.Range(6, 10);
                canFire = false;
                SummonMinions(3);
            }
            else if (currState == 1)
            {
                rate = Random.Range(4, 7);
                canFire = false;
                if(GameController.Instance.player != null)
                {
                    speed = GameController.Instance.player.states.finalSpeed * 1.15f;
                }
                // The integer range gives 0 to 99. Values 86 to 99 (14%) summon 5 to 9 minions,
                // and the other 86% jump.
                float rnd = Random.Range(0, 100);
                if (rnd > 85)
                {
                    SummonMinions(Random.Range(5, 10));
                }
                else
                {
                    JumpAttack();
                }
            }
            else if (currState == 2)
            {
                rate = Random.Range(3, 7);
                canFire = false;
                if (GameController.Instance.player != null)
                {
                    speed = GameController.Instance.player.states.finalSpeed * 1.2f;
                }
                float rnd = Random.Range(0, 100);
                // Values 21 to 99 (79%) fire bullets, 0 to 4 (5%) summon 8 to 12 minions, and 5 to
                // 20 (16%) jump.
                if (rnd > 20)
                {
                    BulletAttack();
                }
                else if(rnd < 5)
                {
                    SummonMinions(Random.Range(8, 13));
                }
                else
                {
                    JumpAttack();
                }
            }
            else if (currState == 3)
            {
                rate = Random.Range(2, 6);
                canFire = false;
                if (GameController.Instance.player != null)
                {
                    speed = GameController.Instance.player.states.finalSpeed * 1.25f;
                }
                float rnd = Random.Range(0, 100);
                // Values 41 to 99 (59%) fire bullets, 0 to 9 (10%) summon 10 to 14 minions, and 10
                // to 40 (31%) jump.
                if (rnd > 40)
                {
                    BulletAttack();
                }
                else if (rnd < 10)
                {
                    SummonMinions(Random.Range(10, 15));
                }
                else
                {
                    JumpAttack();
                }
            }
            else
            {
                // This is phase 4 and above. With canMove false, the outer check blocks further
                // actions unless an animation event turns movement back on.
                canFire = false;
                canMove = false;
                canRotate = false;
                anim.Play("Agony");
            }
        }
    }

    private void CreateMinion()
    {
        if(GameController.Instance.player != null)
        {
            // Each minion spawns within ±2 units of the boss on x and z, 1 unit above the player's
            // height.
            GameObject minion = Instantiate(minionPrefab, new Vector3(transform.position.x + Random.Range(-2f, 2f), GameController.Instance.player.transform.position.y + 1, transform.position.z + Random.Range(-2f, 2f)), Quaternion.identity);
            EnemyCharacter minionChar = minion.GetComponent<EnemyCharacter>();
            if(minionChar != null)
            {
                // Minions get fewer coins and a 0.5% chance for each other drop type.
                minionChar.minEyecoins = 0;
                minionChar.maxEyecoins = 2;
                minionChar.keyChance = 0;
                minionChar.newWeaponChance = minionChar.newPowerChance = minionChar.healthChance = minionChar.energyChance = 0.005f;
            }
            SillyChaseDistanceAI minionAi = minion.GetComponent<SillyChaseDistanceAI>();
            if (GameController.Instance.player != null)
            {
                // Minion speed is 0.8 to 1.25 times the player's speed. rotateSpeed uses the
                // integer range 2 to 4, and atkDistance uses 3 to 5.
                minionAi.speed = GameController.Instance.player.states.finalSpeed * Random.Range(0.8f, 1.25f);
            }
            minionAi.rotateSpeed = Random.Range(2, 5);
            minionAi.atkDistance = Random.Range(3, 6);
        }
    }

    private void ChangeState()
    {
        // Godmode and the movement lock stay on until the AngryOver animation event clears them.
        currState++;
        myChar.godmode = true;
        canMove = false;
        canRotate = false;
        anim.Play("Angry");
    }

    private void SummonMinions(int qty)
    {
        myChar.godmode = true;
        canMove = false;
        canRotate = false;
        anim.Play("Summon");
        for (int i = 0; i < qty; i++)
        {
            // Each minion gets its own random delay between 0 and 1.1 seconds, so the spawns are
            // spread out.
            DOVirtual.DelayedCall(Random.Range(0f, 1.1f), () =>
            {
                CreateMinion();
            });
        }
    }


    private void JumpAttack()
    {
        myChar.godmode = true;
        canMove = false;
        canRotate = false;
        anim.Play("Jump");
    }

    /// <summary>
    /// Called through the JumpDamage animation event. The damage object is active and shaking for
    /// 0.85 seconds.
    /// </summary>
    public void DoJumpDamage()
    {
        jumpDamageObj.SetActive(true);
        jumpDamageObj.transform.DOShakePosition(0.85f, new Vector3(0.125f,0.05f,0.125f), 20, 90, false, true);
        DOVirtual.DelayedCall(0.85f, () =>
        {
            jumpDamageObj.SetActive(false);
        });
    }

    private void BulletAttack()
    {
        myChar.godmode = true;
        canMove = false;
        canRotate = false;
        anim.Play("Attack");
    }

    public void DoBulletAttack()
    {
        // The default is 3 bullets 30° apart at speedMod 3, giving bullet speed 15. Phase 3 fires
        // 6 bullets and uses 25° spacing when the roll is 51 to 99.
        int qty = 3;
        float angle = 30;
        float speedMod = 3;
        if (currState == 3)
        {
            qty = 6;
            if(Random.Range(0, 100) > 50)
            {
                angle = 25;
            }
        }
        BulletFire(qty, angle, speedMod);
    }

    public void BulletFire(int qty, float angle, float speedMod = 1)
    {

        // The start angle centres the fan on the boss's facing. For example, 3 bullets at 30°
        // start at -30 and go to 0 and 30, and 6 bullets at 25° run from -62.5 to 62.5.
        float rot = ((qty - 1) / 2f * -angle);

        for (int i = 0; i < qty; i++)
        {
            // If the player disappears partway through, the rest of the fan is not fired.
            if(GameController.Instance.player == null)
            {
                return;
            }

            Vector3 bulletRot = transform.rotation.eulerAngles;
            bulletRot.y += rot;
            // Bullets are taken from the pool at the boss's x and z but at the player's height.
            GameObject bullet = ObjectPooler.Instance.SpawnFromPool(bulletName, new Vector3(transform.position.x, GameController.Instance.player.transform.position.y, transform.position.z), Quaternion.Euler(bulletRot));
            bullet.layer = gameObject.layer;
            bullet.tag = tag;
            IBullet iBullet = bullet.GetComponent<IBullet>();

            iBullet.tagName = bulletName;
            iBullet.speed = 5 * speedMod;
            iBullet.damage = 10;
            iBullet.lifeTime = 10;
            iBullet.OnObjectSpawn();
            rot += angle;
        }
    }
}
