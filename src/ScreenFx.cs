/*
 * Screen effects reached through a static Instance set in Awake: a camera shake, plus tweens of
 * the alpha of the HUD fade panel and the damage background. The shake and the fades use unscaled
 * time, so they still play when the time scale is zero.
 */
using UnityEngine;
using DG.Tweening;

public class ScreenFx : MonoBehaviour
{
	public static ScreenFx		Instance;

	void Awake() {
		Instance = 		this;
	}

	/// <summary>
	/// Shakes the camera's parent on x and z only, with a vibrato of 20 and a randomness of 90.
	/// </summary>
	public void FxShake(float duration = 0.25f, float strength = 1) {
		GameController.Instance.mainCamera.transform.parent.DOShakePosition(duration, new Vector3(strength, 0, strength), 20, 90, false).SetUpdate(true);
	}

	/// <summary>
	/// Snaps the panel to opaque, fades it to clear, then disables it.
	/// </summary>
	public void FadeOut(float duration, Color color) {
		if(color != GameController.Instance.hudManager.fadePanel.color) {
			GameController.Instance.hudManager.fadePanel.color = color;
		}
		GameController.Instance.hudManager.fadePanel.DOFade(1,0).SetUpdate(true);
		GameController.Instance.hudManager.fadePanel.enabled = true;
		GameController.Instance.hudManager.fadePanel.DOFade(0,duration).SetUpdate(true).SetEase(Ease.InQuad).OnComplete(() => {
			GameController.Instance.hudManager.fadePanel.enabled = false;
		});
	}

	/// <summary>
	/// Ends opaque and leaves the panel enabled, so it covers the screen until another fade.
	/// </summary>
	public void FadeIn(float duration, Color color) {
		GameController.Instance.hudManager.fadePanel.DOFade(0,0).SetUpdate(true);
		if(color != GameController.Instance.hudManager.fadePanel.color) {
			GameController.Instance.hudManager.fadePanel.color = color;
		}
		GameController.Instance.hudManager.fadePanel.enabled = true;
		GameController.Instance.hudManager.fadePanel.DOFade(1,duration).SetUpdate(true).SetEase(Ease.OutQuad);
	}

	public void FadeTo(float duration, Color color, float fromOpacity, float toOpacity) {
		if(color != GameController.Instance.hudManager.fadePanel.color) {
			GameController.Instance.hudManager.fadePanel.color = color;
		}
		GameController.Instance.hudManager.fadePanel.DOFade(fromOpacity,0).SetUpdate(true);
		GameController.Instance.hudManager.fadePanel.enabled = true;
		GameController.Instance.hudManager.fadePanel.DOFade(toOpacity,duration).SetUpdate(true).SetEase(Ease.InQuad);
	}

	/// <summary>
	/// Kills any running flash first, then pulses the alpha up to the missing share of health and
	/// back down to 0, using scaled time.
	/// </summary>
	public void DamageFlash () {
		GameController.Instance.hudManager.damageBg.DOKill();
		GameController.Instance.hudManager.damageBg.DOFade(0, 0);
		float percHealth = 1 - (GameController.Instance.player.plCharacter.currentHP / GameController.Instance.player.plCharacter.maxHP);
		GameController.Instance.hudManager.damageBg.DOFade(percHealth, 0.5f).SetEase(Ease.OutQuad).SetLoops(2,LoopType.Yoyo);
	}

}
