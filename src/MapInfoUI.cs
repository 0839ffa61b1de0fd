/*
 * Drives the HUD's map title banner and the room stats panel using DOTween animations. Start parks
 * the title off-screen to the right and registers the component with the HUD. The two title
 * methods share mainTitleSequence and complete any running sequence before starting a new one, so
 * only one title animation plays at a time. The stats methods slide the panel in or out and
 * refresh its localized labels.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class MapInfoUI : MonoBehaviour
{
	public TextMeshProUGUI mapTitle;
	public TextMeshProUGUI roomEnmNb;
	public TextMeshProUGUI roomHardNb;
	public RectTransform recMainTitle;
	public RectTransform recRoomStats;

	private Sequence mainTitleSequence;

	// Start is called before the first frame update
	void Start()
	{
		recMainTitle.anchoredPosition = new Vector2(1500, 0);
		GameController.Instance.hudManager.mapInfoHud = this;
	}

	public void SetMapInitialTitle(string mapName, string lvlInfo)
	{
		mapTitle.text = mapName + " (" + lvlInfo + ")";

		recMainTitle.anchoredPosition = new Vector2(1500, 0);
		recMainTitle.GetComponent<CanvasGroup>().alpha = 1;

		if (mainTitleSequence != null)
			mainTitleSequence.Complete();

		mainTitleSequence = DOTween.Sequence();

		// The title slides in from x 1500 to 0 over 1 s, holds 1 s, and slides out to -1500. It is
		// then hidden and reset to the center.
		mainTitleSequence.Append(recMainTitle.DOAnchorPosX(0, 1).SetEase(Ease.OutExpo)).AppendInterval(1).Append(recMainTitle.DOAnchorPosX(-1500, 1).SetEase(Ease.InExpo)).OnComplete(() => {
			recMainTitle.GetComponent<CanvasGroup>().alpha = 0;
			recMainTitle.anchoredPosition = Vector2.zero;
		});
	}

	public void SetRoomCompletedTitle()
	{
		if (mainTitleSequence != null)
			mainTitleSequence.Complete();

		mapTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Completed !!");

		recMainTitle.anchoredPosition = Vector2.zero;
		recMainTitle.GetComponent<CanvasGroup>().alpha = 0;

		mainTitleSequence = DOTween.Sequence();

		// Fades in over 0.5 s at the center, holds 1 s, then fades out over 0.5 s.
		mainTitleSequence.Append(recMainTitle.GetComponent<CanvasGroup>().DOFade(1, .5f)).AppendInterval(1).Append(recMainTitle.GetComponent<CanvasGroup>().DOFade(0, .5f)).OnComplete(() => {
			recMainTitle.GetComponent<CanvasGroup>().alpha = 0;
			recMainTitle.anchoredPosition = Vector2.zero;
		});
	}

	public void ShowRoomStat()
	{
		// DOComplete finishes any running slide first, so repeated show or hide calls don't stack
		// tweens.
		recRoomStats.DOComplete();
		recRoomStats.DOAnchorPosY(0, 1);
	}

	public void HideRoomStat()
	{
		recRoomStats.DOComplete();
		recRoomStats.DOAnchorPosY(-150, 1);
	}

	public void UpdateRoomStat(int enemiesLeft, int hardLvl)
	{
		// Only the label text is localized. The count is appended as a raw number.
		roomEnmNb.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Enemies: ") + enemiesLeft;
		roomHardNb.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Level: ") + hardLvl;
	}
}
