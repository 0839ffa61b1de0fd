/*
 * Stationary melee AI that attacks through a separate damage area. Perception and the idle/attack
 * switch work by distance to the player, and DoAttack faces the player, plays the Attack animation
 * and starts a cooldown of rate seconds. StartAttack and EndAttack, forwarded by
 * StaticDistanceAtkAIEvents, switch damageArea on and off, and its StaticDistanceAreaDamage hurts
 * the player on trigger entry.
 */
using UnityEngine;

public class StaticDistanceAtkAI : BaseAI
{
    public bool lookEnemy = true;
    public float atkDistance;
    public float rate;
    public GameObject damageArea;
    public float damage = 6;
    public float impulseForce = 10;

    private bool canFire = true;
    private bool inAttackDistance;
    private float currFireTime;

    public override void Start()
    {
        base.Start();
        // Overwrites the area's own damage with this AI's value, so damageArea must carry a
        // StaticDistanceAreaDamage component.
        damageArea.GetComponent<StaticDistanceAreaDamage>().damage = damage;

        mainWeapon = this.myChar.currWeapon;
    }

    public override void Update()
    {
        base.Update();
        if (!canFire)
        {
            currFireTime += Time.deltaTime;
            // The cooldown counts from when Attack is played, not from when the damage area is
            // switched off.
            if (currFireTime >= rate)
            {
                currFireTime = 0;
                canFire = true;
            }
        }
    }

    public override void GetPerceptions()
    {
        // False when there is no player, which returns the state to idle.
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

        if (canFire)
        {
            anim.Play("Attack");
            canFire = false;
        }
    }

    #endregion FSM

    public void StartAttack()
    {
        damageArea.SetActive(true);
    }

    public void EndAttack()
    {
        damageArea.SetActive(false);
    }
}
