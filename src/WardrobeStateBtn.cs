/*
 * A state tab inside a wardrobe pane: clicking reloads its pane with this button's skin type, and
 * selection fades a highlight in or out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class WardrobeStateBtn : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public string stateName;
    public SkinType skinType;
    public Image selectedImage;
    public WardrobePaneHud myPane;

    void Start()
    {
        // A zero-duration fade hides the highlight at start.
        selectedImage.DOFade(0, 0);
    }

    public void OnClick()
    {
        myPane.ChangeState(skinType);
    }

    public void OnSelect(BaseEventData eventData)
    {
        selectedImage.DOFade(1, 0.25f);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        selectedImage.DOFade(0, 0.25f);
    }
}
