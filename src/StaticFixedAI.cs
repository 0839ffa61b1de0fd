/*
 * Stationary spawner AI that stays in the attack state: every rate seconds it instantiates
 * minionPrefab at its own position and registers the minion's EnemyCharacter with
 * mapGenerator.current.
 */
using UnityEngine;

public class StaticFixedAI : BaseAI
{
    public float rate;
    public GameObject minionPrefab;

    private bool canFire = true;
    private float currFireTime;

    public override void Start()
    {
        base.Start();
        currStateAI = StateAI.attack;
    }

    public override void Update()
    {
        base.Update();
        if (!canFire)
        {
            currFireTime += Time.deltaTime;
            if (currFireTime >= rate)
            {
                currFireTime = 0;
                canFire = true;
            }
        }
    }

    #region FSM

    public override void BehaviourTree()
    {
        DoAttack();
    }

    private void DoAttack()
    {
        if (canFire)
        {
            // The cooldown runs even when no prefab is set, and the first spawn happens on the
            // first BehaviourTree call because canFire starts true.
            canFire = false;

            if (minionPrefab != null)
            {
                GameObject minion = Instantiate(minionPrefab, transform.position, Quaternion.identity);

                // Without a mapGenerator the minion is spawned but not registered.
                if (GameController.Instance.mapGenerator != null)
                {
                    GameController.Instance.mapGenerator.current.AddEnemy(minion.GetComponent<EnemyCharacter>());
                }
            }
        }
    }

    #endregion FSM
}
