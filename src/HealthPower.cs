/*
 * Heals the player at once for a share of their maximum health, then again in smaller ticks while
 * the cooldown runs, and shows a particle effect during that time. Power uses the full percentage
 * and each tick uses a fifth of it. The pet ability doubles both.
 */
using UnityEngine;

public class HealthPower : IPower
{
    [Header("Health values")]
    public int tickNumber;
    public float tickTime;
    public GameObject partFx;

    int currTickNumber = 0;
    float currTickTime = 0f;
    float nextNoEnergyError;

    private void Start() {
        cooldown = cooldown - cooldown * (UpgradesManager.Instance.CalculateTreeValue(UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Cooldown)) / 100f);
        // Keeps the effect hidden until the first cast.
        partFx.SetActive(false);
    }

    void Update() {

        if (!canPower) {
            currTime += Time.deltaTime;
            if (currTime >= cooldown) {
                currTime = 0;
                canPower = true;
            }

            // Ticks run only while the cooldown is active, so ticks still left when it ends are
            // skipped.
            if (currTickNumber < tickNumber) {
                currTickTime += Time.deltaTime;
                if (currTickTime >= tickTime) {
                    currTickTime = 0f;
                    currTickNumber++;
                    DoHealth();
                }
            }
        } else {
            // Hides the effect on every frame in which the power is ready.
            partFx.SetActive(false);
        }
    }

    public override void Power() {
        if (canPower) {
            if (GameController.Instance.player.plCharacter.currentEnergy >= cost) {
                partFx.SetActive(true);
                canPower = false;
                GameController.Instance.player.plCharacter.UseEnergy(cost);
                // Starts at 0 because the heal on cast is separate, so tickNumber counts only the
                // extra ticks.
                currTickNumber = 0;
                currTickTime = 0;
                float tick = (GameController.Instance.player.plCharacter.powerDamage);
                // powerDamage is used as a percentage of maxHP, for example 200 * 10 / 100 = 20
                // HP.
                float realTick = (GameController.Instance.player.plCharacter.maxHP * tick) / 100f;
                if (GameController.Instance.player.plCharacter.myPetIA.CanDo("petAppleDefense"))
                    realTick *= 2;
                GameController.Instance.player.plCharacter.DoHealth(realTick);
            } else  if (Time.time >= nextNoEnergyError) {
                nextNoEnergyError = Time.time + 1f;
                var textObject = ObjectPooler.Instance.SpawnFromPool("GeneralFloatText", GameController.Instance.player.transform.position + (Vector3.up * 1f), GameController.Instance.player.transform.rotation);
                var floatText = textObject.GetComponent<InGameFloatText>();
                floatText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("noEnergy"));
            }

        }
    }

    void DoHealth() {
        // A fifth of the cast's percentage, for example 10 / 5 = 2%, which is 4 HP out of 200.
        float tick = (GameController.Instance.player.plCharacter.powerDamage / 5f);
        float realTick = (GameController.Instance.player.plCharacter.maxHP * tick) / 100f;
        if (GameController.Instance.player.plCharacter.myPetIA.CanDo("petAppleDefense"))
            realTick *= 2;
        GameController.Instance.player.plCharacter.DoHealth(realTick);
    }


}
