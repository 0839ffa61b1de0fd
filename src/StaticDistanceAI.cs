/*
 * Stationary ranged AI that fires a ring of bullets. GetPerceptions sets inAttackDistance from the
 * distance to the player, BehaviourTree switches between idle and attack by that flag, and
 * DoAttack faces the player and starts the AttackStart animation once. StartAttack, forwarded by
 * StaticDistanceAIEvents, fires eight bullets, hides the bodyBullets objects and begins a cooldown
 * of rate seconds, during which Update shows them again one by one.
 */
using UnityEngine;

public class StaticDistanceAI : BaseAI
{
    public bool lookEnemy = true;
    public float atkDistance;
    public float rate;
    public string bulletTagName;
    public float bulletSpeed;
    public float damage;
    public GameObject[] bodyBullets;
    
    private bool canFire = true;
    private bool inAttackDistance;
    private bool loadingFire;
    private float currFireTime;

    public override void Start()
    {
        base.Start();

        mainWeapon = this.myChar.currWeapon;

        if (!lookEnemy)
        {
            // Without lookEnemy the enemy keeps a random yaw; integer Random.Range gives 0 to 358
            // degrees.
            transform.localRotation = Quaternion.Euler(0, Random.Range(0, 359), 0);
        }
    }

    public override void Update()
    {
        base.Update();
        if (!canFire)
        {            
            currFireTime += Time.deltaTime;

            if(bodyBullets.Length > 0)
            {
                // Example: rate 3 with four bodyBullets gives 0.75 s each; at 1.6 s,
                // RoundToInt(2.13) shows the first two.
                var bulletRate = rate / bodyBullets.Length;
                var bulletsNb = Mathf.RoundToInt(currFireTime / bulletRate);

                for(int i=0; i < bulletsNb; i++)
                {
                    if(i < bodyBullets.Length)
                        bodyBullets[i].SetActive(true);
                }
            }

            if (currFireTime >= rate)
            {
                currFireTime = 0;
                canFire = true;
                // All of them are shown when the cooldown ends, covering any the rounding missed.
                foreach (var item in bodyBullets)
                {
                    item.SetActive(true);
                }
            }
        }
    }

    public override void GetPerceptions()
    {
        // False when there is no player, which sends the state machine back to idle.
        inAttackDistance = GameController.Instance.player != null ? Vector3.Distance(transform.position, GameController.Instance.player.transform.position) <= atkDistance : false;
    }

    #region FSM

    public override void BehaviourTree()
    {
        if (currStateAI == StateAI.idle)
        {           
            if (inAttackDistance)
                currStateAI = StateAI.attack;
        }
        else if (currStateAI == StateAI.attack)
        {           
            if (!inAttackDistance)
                currStateAI = StateAI.idle;
        }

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
        if (lookEnemy)
        {
            var dir = GameController.Instance.player.transform.position - transform.position;
            dir.y = 0;
            Quaternion rotation = Quaternion.LookRotation(dir);
            transform.rotation = rotation;
        }

        // loadingFire stops AttackStart from replaying on each call until StartAttack clears it,
        // while the enemy still turns toward the player on every call.
        if (canFire && !loadingFire)
        {
            loadingFire = true;
            anim.Play("AttackStart");
            return;
        }
    }

    public void StartAttack()
    {
        // canFire stays false until the cooldown in Update passes, so no new AttackStart plays in
        // the meantime.
        canFire = false;
        loadingFire = false;
        AudioManager.instance.Play("Shoot");

        foreach (var item in bodyBullets)
        {
            item.SetActive(false);
        }
        var offsetRotation = 0f;

        // Eight bullets at 45-degree steps from the current facing, 0 to 315 degrees, cover a full
        // circle.
        for (int i = 0; i < 8; i++)
        {
            var rotation = transform.rotation;
            var euler = rotation.eulerAngles;
            euler.y += offsetRotation;

            var bullet = ObjectPooler.Instance.SpawnFromPool(bulletTagName,
                transform.position, Quaternion.Euler(euler));
            bullet.layer = gameObject.layer;
            bullet.tag = tag;

            var bulletBase = bullet.GetComponent<IBullet>();
            bulletBase.tagName = bulletTagName;
            bulletBase.speed = bulletSpeed;
            bulletBase.damage = damage;

            bulletBase.OnObjectSpawn();

            offsetRotation += 45;
        }
    }

    #endregion FSM
}
