/*
 * Spends energy to spawn a bat gang at this object's position for batTime seconds. The gang gets a
 * link back to this power so that, when it ends, it can call CancelCooldown. Until then, Update
 * counts down the normal cooldown, which the upgrade tree shortens.
 */
using UnityEngine;

public class BatsPower : IPower
{
    [Header("Bats values")]
    public GameObject BatGangPrefab;
    public float batTime;
    float nextNoEnergyError;

    private void Start() {
        // Shortens the cooldown by the upgrade tree's percentage, for example 10 seconds with 20%
        // becomes 8.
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
                var pow = Instantiate(BatGangPrefab, transform.position, Quaternion.identity);
                var batGang = pow.GetComponent<BatGang>();
                // The link must be set before StartBatGang so that EndBatGang can reach this
                // power.
                batGang.myPower = this;
                batGang.StartBatGang(batTime);
            }  else  if (Time.time >= nextNoEnergyError) {
                // Shows the no-energy message at most once per second.
                nextNoEnergyError = Time.time + 1f;
                var textObject = ObjectPooler.Instance.SpawnFromPool("GeneralFloatText", GameController.Instance.player.transform.position + (Vector3.up * 1f), GameController.Instance.player.transform.rotation);
                var floatText = textObject.GetComponent<InGameFloatText>();
                floatText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("noEnergy"));
            }
        }
    }

    public void CancelCooldown() {
        currTime = 0;
        canPower = true;
    }
}
