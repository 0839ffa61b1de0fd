/*
 * Spends energy to place a column of black fire in front of the player, turned toward a locked
 * enemy if there is one. The flame gets the owner's tag and layer, twice the player's power
 * damage, and fireTime as its lifetime. The cooldown runs in Update and is shortened by the
 * upgrade tree.
 */
using UnityEngine;

public class BlackFirePower : IPower
{
    [Header("Bats values")]
    public GameObject BlackFireColumnPrefab;
    public float fireTime;
    float nextNoEnergyError;

    private void Start() {
        cooldown = cooldown - cooldown * (UpgradesManager.Instance.CalculateTreeValue(UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Cooldown)) / 100f);
    }

    void Update()
    {
        if (!canPower) {
            currTime += Time.deltaTime;
            if (currTime >= cooldown) {
                currTime = 0;
                canPower = true;
            }
        }
    }

    public override void Power() {
        if (canPower) {
            if (GameController.Instance.player.plCharacter.currentEnergy >= cost) {
                canPower = false;
                GameController.Instance.player.plCharacter.UseEnergy(cost);
                Vector3 direction = transform.forward;
                // If no target is locked, or the locked target is gone, this tries to lock the
                // nearest enemy before aiming.
                if (!GameController.Instance.player.targetManager.lockon || !GameController.Instance.player.targetManager.lockedTarget) {
                    GameController.Instance.player.targetManager.LockTarget(true);
                }

                if (GameController.Instance.player.targetManager.lockon) {
                    // The target point uses this object's height, so the aim turns only around the
                    // vertical axis.
                    Vector3 targetPoint = new Vector3(GameController.Instance.player.targetManager.lockedTarget.transform.position.x, transform.position.y, GameController.Instance.player.targetManager.lockedTarget.transform.position.z);
                    direction = targetPoint - transform.position;
                }
                Quaternion targetRotation = Quaternion.LookRotation(direction);
                GameController.Instance.player.transform.rotation = targetRotation;

                // Spawns the column 1 unit below and 4 units in front of this object.
                GameObject pow = Instantiate(BlackFireColumnPrefab,transform.position + transform.up*-1 + transform.forward * 4, transform.rotation);
                // Copying the tag and layer gives the flame the same collision and team filtering
                // as its owner.
                pow.tag = tag;

                pow.layer = gameObject.layer;
                var flameBullet = pow.GetComponent<FlameBullet>();
                // For example, a powerDamage of 15 gives 30, or 60 with the pet ability.
                flameBullet.damage = 2 * GameController.Instance.player.plCharacter.powerDamage;
                flameBullet.lifeTime = fireTime;
                flameBullet.StartFlame();
                
                // This doubling happens after StartFlame has already been called.
                if (GameController.Instance.player.plCharacter.myPetIA.CanDo("petAppleDefense"))
                    flameBullet.damage *= 2;
                
            }  else  if (Time.time >= nextNoEnergyError) {
                nextNoEnergyError = Time.time + 1f;
                var textObject = ObjectPooler.Instance.SpawnFromPool("GeneralFloatText", GameController.Instance.player.transform.position + (Vector3.up * 1f), GameController.Instance.player.transform.rotation);
                var floatText = textObject.GetComponent<InGameFloatText>();
                floatText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("noEnergy"));
            }
        }
    }
}
