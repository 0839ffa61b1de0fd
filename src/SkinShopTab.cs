/*
 * Shop tab button. A click asks the skin upgrades HUD to switch to the tab named like this
 * GameObject. The highlight fades out on select and fades back in on deselect unless the tab is
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class SkinShopTab : MonoBehaviour, ISelectHandler, IDeselectHandler {

	public Image selectedImg;
	public Image activeImg;
	public bool active;


	// Use this for initialization
	void Start () {
		UpdateView ();
	}

	void Update() {
		
	}

	public void OnSelect(BaseEventData eventData) {
		selectedImg.DOFade (0f, 0.25f);
	}

	public void OnDeselect(BaseEventData eventData) {
		if (active) {
			selectedImg.DOFade (0f, 0.25f);
		} else {
			selectedImg.DOFade (1f, 0.25f);
		}
	}

	public void OnClick() {
		HellgateHud.Instance.skinUpgrades.ShopChangeTab (gameObject.name);
	}

	/// <summary>
	/// Active tabs show activeImg; inactive tabs show the faded-in highlight instead.
	/// </summary>
	public void UpdateView() {
		if (active) {
			activeImg.enabled = true;
		} else {
			selectedImg.DOFade (1f, 0.25f);
			activeImg.enabled = false;
		}
	}
}
