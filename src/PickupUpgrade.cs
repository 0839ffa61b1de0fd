/*
 * Reward pickup. 1.5 s after appearing, it pauses the game, unlocks one random weapon upgrade, pet
 * upgrade or skin, and saves. It then shows a two-sentence dialogue naming the reward. The
 * dialogue manager receives this object. DialogueEnded restores time scale and player control and
 * destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class PickupUpgrade : MonoBehaviour
{
    string upgradeName;

    void Start()
    {
        // SetUpdate(true) runs the spin on unscaled time, so it keeps turning while timeScale is
        // 0.
        transform.DORotate(new Vector3(0, 90, 0f), 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).SetUpdate(true);
        Invoke("GetUpgrade", 1.5f);
    }

    void GetUpgrade()
    {
        // Time freeze and disabled movement and actions stay in place until DialogueEnded undoes
        // them.
        Time.timeScale = 0f;
        GameController.Instance.player.states.canMove = false;
        GameController.Instance.player.states.canActions = false;

        Dialogue dialogue = new Dialogue();
        dialogue.name = string.Empty;
        dialogue.sentences = new string[2];

        string rewardName = GetReward();

        dialogue.sentences[0] = "rewardFound";
        string rewardFoundText = SmartLocalization.LanguageManager.Instance.GetTextValue(dialogue.sentences[0]);
        // The "#" in the localized text is replaced by the reward name. The second sentence is
        // left as the raw key string.
        dialogue.sentences[0] = rewardFoundText.Replace("#", rewardName);

        dialogue.sentences[1] = "checkUnderworld";

        GameController.Instance.hudManager.dialogManager.StartDialogue(dialogue, this.gameObject);
    }

    public void DialogueEnded()
    {
        Time.timeScale = 1f;
        GameController.Instance.player.states.canMove = true;
        GameController.Instance.player.states.canActions = true;
        Destroy(this.gameObject);
    }

    string GetReward()
    {
        string rewardName = string.Empty;
        float upgradeW = 50f;
        float skinW = 50f;

        WeaponUpgrade weap = UpgradesManager.Instance.GetRandomAvailableWeaponUpgrade();
        PetUpgrade pet = UpgradesManager.Instance.GetRandomAvailablePetUpgrade();
        SkinData skin = UpgradesManager.Instance.GetRandomAvailableSkin();

        // Weights start at 50/50. With no weapon or pet upgrade left, skins get all 100; with no
        // skin, upgrades get all 100. For example, p = 70 at 50/50 falls to the skin branch.
        if (weap == null && pet == null) {
            upgradeW = 0f;
            skinW = 100f;
        } else if (skin == null) {
            upgradeW = 100f;
            skinW = 0f;
        }

        float p = Random.value * 100f;

        if (p < upgradeW) {
            if (weap != null && pet != null) {
                float s = Random.value * 100f;

                // With both kinds available, a second roll splits them evenly; s of exactly 50
                // picks the pet.
                if (s > 50f) {
                    weap.blocked = false;
                    rewardName = SmartLocalization.LanguageManager.Instance.GetTextValue("a weapon upgrade") + ": <b>" + weap.GetI18nName() + "</b>";
                } else {
                    pet.blocked = false;
                    rewardName = SmartLocalization.LanguageManager.Instance.GetTextValue("a pet upgrade") + ": <b>" + pet.GetI18nName() + "</b>";
                }
            } else if (weap != null) {
                weap.blocked = false;
                rewardName = SmartLocalization.LanguageManager.Instance.GetTextValue("a weapon upgrade") + ": <b>" + weap.GetI18nName() + "</b>";
            } else if (pet != null) {
                pet.blocked = false;
                rewardName = SmartLocalization.LanguageManager.Instance.GetTextValue("a pet upgrade") + ": <b>" + pet.GetI18nName() + "</b>";
            }
        } else if (p < (upgradeW + skinW) && skin != null) {
            skin.blocked = false;
            rewardName = SmartLocalization.LanguageManager.Instance.GetTextValue("the skin") + ": <b>" + skin.GetI18nName() + " (" + skin.GetI18nType() + ")</b>";
        }

        // Saving runs whether or not anything was unlocked. The character's current keys are
        // copied into save data before upgrades are saved.
        SaveData sd = GameController.Instance.persistenceController.saveData;

        sd.keys = GameController.Instance.player.plCharacter.currKeys;

        UpgradesManager.Instance.SaveCurrUpgrades();

        return rewardName;
    }
}
