/*
 * Player HUD. Setter methods redraw the life and energy bars and tween the currency counters from
 * the player character's current values, and Update expires the combo counter and shows the power
 * cooldown. Each bar pairs a front image that jumps to the new value with a trailing image that
 * catches up after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using DG.Tweening;

public class PlayerHud : MonoBehaviour
{
	// Life & Energy
	public Image lifeFillTemp;
	public Image lifeFillFront;
	
	public Image energyFillTemp;
	public Image energyFillFront;

    public Image energyCooldown;
    public TextMeshProUGUI energyCooldownText;

    // Currency
    public TextMeshProUGUI eyecoinsPremiumText;
	public TextMeshProUGUI eyecoinsText;
	public TextMeshProUGUI soulsText;

    // Combo system
    [Header("Combo system")]
    public TextMeshProUGUI comboText;
    [HideInInspector] public int comboNb;
    public float comboTime = 3;
    private float currComboTime;
    private RectTransform comboRect;

    private PlayerCharacter _plCharacter;
    /// <summary>
    /// Looks up the player character on first use and caches it from then on.
    /// </summary>
    private PlayerCharacter plCharacter
    {
        get
        {
            return _plCharacter ?? (_plCharacter = GameController.Instance.player.plCharacter);
        }
    }

    #region Unity functions
    private void Start() {
        comboRect = comboText.GetComponent<RectTransform>();
    }

    private void Update() {
        // The combo timer runs only from the second hit on. After comboTime seconds (3 by default)
        // with no UpdateCombo call, the count resets and the text fades out.
        if(comboNb > 1) {
            currComboTime += Time.deltaTime;
            if(currComboTime >= comboTime) {
                comboNb = 0;
                currComboTime = 0f;

                comboText.DOKill();
                comboText.DOFade(0f, 0.5f);
            }
        }

        if(plCharacter != null && plCharacter.currPower != null) {
            if(plCharacter.currPower.canPower) {
                energyCooldown.gameObject.SetActive(false);
            }
            else {
                energyCooldown.gameObject.SetActive(true);
                // Remaining cooldown with two decimals: for example, cooldown 3 and currTime 1.2
                // give 1.80.
                energyCooldownText.text = (plCharacter.currPower.cooldown - plCharacter.currPower.currTime).ToString("0.00");
            }
        }
    }
    #endregion

    #region Setters and stuff
    public void ChangeLife() {
        // The front bar snaps to the clamped ratio. The temp bar waits 1 s and then drains
        // linearly over 1 s, so lost HP briefly shows as a trailing segment.
        lifeFillFront.fillAmount = Mathf.Clamp01(plCharacter.currentHP / plCharacter.maxHP);
        lifeFillTemp.DOKill();
        lifeFillTemp.DOFillAmount(lifeFillFront.fillAmount, 1f).SetEase(Ease.Linear).SetDelay(1f);
    }

    public void ChangeEnergy() {
        energyFillFront.fillAmount = Mathf.Clamp01(plCharacter.currentEnergy / plCharacter.maxEnergy);
        energyFillTemp.DOKill();
        energyFillTemp.DOFillAmount(energyFillFront.fillAmount, 1f).SetEase(Ease.Linear).SetDelay(1f);
    }

    public void ChangeEyecoins() {
        // Counts from the number currently shown to the new total over 1 s, so the label must hold
        // a parseable number. SetUpdate(true) keeps the count running while time scale is zero.
        DOTween.To(x => eyecoinsText.text = Mathf.RoundToInt(x).ToString(), float.Parse(eyecoinsText.text), plCharacter.currEyecoins, 1f).SetUpdate(true);
    }
	
	public void ChangeEyecoinsPremium() {
		if(plCharacter.currEyecoinsPremium > 0) {
			// A positive premium balance slides the counter's parent panel to y -82.4 with a
			// bounce; a balance of zero slides it back to 2.75.
			eyecoinsPremiumText.rectTransform.parent.GetComponent<RectTransform>().DOAnchorPosY(-82.4f, 0.5f, false).SetEase(Ease.OutBounce);
		} else {
			eyecoinsPremiumText.rectTransform.parent.GetComponent<RectTransform>().DOAnchorPosY(2.75f, 0.5f, false);
		}
        DOTween.To(x => eyecoinsPremiumText.text = Mathf.RoundToInt(x).ToString(), float.Parse(eyecoinsPremiumText.text), plCharacter.currEyecoinsPremium, 1f).SetUpdate(true);
    }

	public void ChangeKeys() {
        // Unlike the coin counters, this tween runs on scaled time.
        DOTween.To(x => soulsText.text = Mathf.RoundToInt(x).ToString(), float.Parse(soulsText.text), plCharacter.currKeys, 1f);
	}

    public void UpdateCombo() {
        comboNb++;
        currComboTime = 0f;
        
        // The text fades in on the second hit, so a single hit never shows a combo. Each later hit
        // grows the font by one: hit 10 gives 50, and the size is capped at 125.
        if(comboNb == 2) {
            comboText.DOKill();
            comboText.DOFade(1f, 0.5f);
        }
        else {
            comboText.fontSize = 40 + comboNb;
            if(comboText.fontSize > 125) comboText.fontSize = 125;
        }

        // Any running punch is completed first, so the scale is back to normal before the next
        // punch starts.
        comboRect.DOKill(true);
        comboRect.DOPunchScale(new Vector3(1f, 1f, 1f), 0.5f, 10, 1f);
        comboText.text = "Combo x " + comboNb.ToString();
    }
    #endregion
}
