/*
 * Performs a dash: while the power is on cooldown, the player's body is pushed along its move
 * direction at a fixed speed. During the dash the player cannot move by hand, cannot act, cannot
 * be pushed and is invulnerable. When the cooldown ends, Update gives back control, restores the
 * godmode value saved before the dash, and fades out the trail. The cooldown timer is therefore
 * also how long the dash lasts.
 */
using UnityEngine;
using DG.Tweening;

public class DashPower : IPower
{
    [Header("Dash values")]
    public float speed;
    float nextNoEnergyError;

    bool lastGodMode;

    TrailRenderer tr;

    private void Start() {
        tr = GetComponent<TrailRenderer>();
        // Setting the trail length to zero hides it until a dash starts.
        tr.time = 0;
        cooldown = cooldown - cooldown * (UpgradesManager.Instance.CalculateTreeValue(UpgradesManager.Instance.GetTreeUpgradeByType(TreeUpgradeType.Cooldown)) / 100f);
    }

    void Update()
    {
        if (!canPower) {
            currTime += Time.deltaTime;
            if (currTime >= cooldown) {
                currTime = 0;
                canPower = true;
                GameController.Instance.player.states.canMove = true;
                GameController.Instance.player.states.canActions = true;
                GameController.Instance.player.plCharacter.canBePushed = true;
                // Restores the saved value so the dash does not turn off a godmode that was
                // already on.
                GameController.Instance.player.plCharacter.godmode = lastGodMode;
                GameController.Instance.player.plCharacter.SetImmuneByHit();
                // Shrinks the trail to nothing over 0.25 seconds.
                tr.DOTime(0f, 0.25f);
            }
        }
    }

    /// <summary>
    /// Runs in the physics step and overwrites the velocity every step, for as long as the cooldown
    /// lasts.
    /// </summary>
    private void FixedUpdate() {
        if (!canPower) {
            Rigidbody rb = GameController.Instance.player.GetComponent<Rigidbody>();
            rb.velocity = GameController.Instance.player.states.moveDir * speed;
        }
    }

    public override void Power() {
        if (canPower) {
            // The pet ability halves the cost, for example from 30 to 15.
            float costFinal = cost;
            if (GameController.Instance.player.plCharacter.myPetIA.CanDo("petAppleDefense"))
                costFinal /= 2;
            
            if (GameController.Instance.player.plCharacter.currentEnergy >= costFinal) {
                canPower = false;
                GameController.Instance.player.plCharacter.UseEnergy(costFinal);
                DoDash();
            } else  if (Time.time >= nextNoEnergyError) {
                nextNoEnergyError = Time.time + 1f;
                var textObject = ObjectPooler.Instance.SpawnFromPool("GeneralFloatText", GameController.Instance.player.transform.position + (Vector3.up * 1f), GameController.Instance.player.transform.rotation);
                var floatText = textObject.GetComponent<InGameFloatText>();
                floatText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("noEnergy"));
            }
        }
    }

    void DoDash() {
        // Stops any trail fade that is still running so it cannot shrink the new trail.
        tr.DOKill();
        tr.time = 0.25f;
        GameController.Instance.player.states.canMove = false;
        GameController.Instance.player.states.canActions = false;
        // Saves godmode before forcing it on, so Update can put it back.
        lastGodMode = GameController.Instance.player.plCharacter.godmode;
        GameController.Instance.player.plCharacter.godmode = true;
        GameController.Instance.player.plCharacter.canBePushed = false;
    }
}
