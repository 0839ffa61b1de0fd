/*
 * Runs a timed acid rain that hurts every enemy within 10 units of this object, and blocks the
 * player's other actions while it falls. Power spends energy, starts the cooldown and deals the
 * first hit at once. Update then runs the cooldown timer and the damage ticks side by side. After
 * the last tick it restores the player's actions and turns off the green screen tint, the rain and
 * the umbrella. All of this runs only while canPower is false, so the cooldown must last longer
 * than the ticks for that cleanup to happen.
 */
using UnityEngine;

public class AcidRainPower : IPower
{
    [Header("Acid Rain values")]
    public int tickNumber;
    public float tickTime;
    public GameObject umbrella;

    /// <summary>
    /// Counts hits already dealt, including the one Power deals right away, so tickNumber is the
    /// total number of hits per cast.
    /// </summary>
    int currTickNumber = 0;
    float currTickTime = 0f;
    float nextNoEnergyError;

    /// <summary>
    /// Makes sure the cleanup branch runs only once per cast instead of on every frame after the
    /// last tick.
    /// </summary>
    bool powerCompleted;

    private void Start() {
        // Cuts the cooldown by the upgrade tree's percentage, for example 10 - 10 * (20 / 100) = 8
        // seconds.
        cooldown = cooldown - cooldown * (UpgradesManager.Instance.CalculateTreeValue(UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Cooldown)) / 100f);
    }

    void Update() {
        if (!canPower) {
            currTime += Time.deltaTime;
            if (currTime >= cooldown) {
                currTime = 0;
                canPower = true;
            }

            // Another hit is due every tickTime seconds until currTickNumber reaches tickNumber.
            if (currTickNumber < tickNumber) {
                currTickTime += Time.deltaTime;
                if (currTickTime >= tickTime) {
                    currTickTime = 0f;
                    currTickNumber++;
                    DoDamage();
                    powerCompleted = false;
                }
            }
            else {
                if (!powerCompleted) {
                    powerCompleted = true;
                    GameController.Instance.player.states.canActions = true;
                    ScreenFx.Instance.FadeTo(0.5f, Color.green, 0.125f, 0);
                    GameController.Instance.cameraManager.SetRain(false);
                    umbrella.SetActive(false);
                }
            }
        }
    }

    public override void Power() {
        if (canPower) {
            if (GameController.Instance.player.plCharacter.currentEnergy >= cost) {
                canPower = false;
                GameController.Instance.player.plCharacter.UseEnergy(cost);
                // Starts at 1 because the DoDamage call at the end of this block is the first hit.
                currTickNumber = 1;
                currTickTime = 0;
                powerCompleted = false;
                GameController.Instance.player.states.canActions = false;
                ScreenFx.Instance.FadeTo(0.5f, Color.green, 0f, 0.125f);
                GameController.Instance.cameraManager.SetRain(true);
                umbrella.SetActive(true);
                DoDamage();
            } else  if (Time.time >= nextNoEnergyError) {
                nextNoEnergyError = Time.time + 1f;
                var textObject = ObjectPooler.Instance.SpawnFromPool("GeneralFloatText", GameController.Instance.player.transform.position + (Vector3.up * 1f), GameController.Instance.player.transform.rotation);
                var floatText = textObject.GetComponent<InGameFloatText>();
                floatText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("noEnergy"));
            }
        }
    }

    void DoDamage() {
        // Every collider within a radius of 10 is checked, and only those that have an
        // EnemyCharacter take damage.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 10);
        for (int i = 0; i < hitColliders.Length; i++) {
            EnemyCharacter enemy = hitColliders[i].GetComponent<EnemyCharacter>();
            if (enemy != null) {
                // Damage is powerDamage divided by the enemy's defense, for example 20 / 4 = 5, or
                // 10 when the pet ability doubles it.
                float damageToGive = (GameController.Instance.player.plCharacter.powerDamage / enemy.defense);
                if (GameController.Instance.player.plCharacter.myPetIA.CanDo("petAppleDefense"))
                    damageToGive *= 2;
                enemy.DoDamage(damageToGive, true);
            }
        }
    }

    /// <summary>
    /// Turns off the same visuals as the end-of-ticks branch but leaves canActions and the tick
    /// state unchanged.
    /// </summary>
    public void EndPower() {
        ScreenFx.Instance.FadeTo(0.5f, Color.green, 0.125f, 0);
        GameController.Instance.cameraManager.SetRain(false);
        umbrella.SetActive(false);
    }
}
