/*
 * Slides the selector horizontally to the chosen state button over half a second and shows that
 * state's localized name.
 */
using UnityEngine;
using TMPro;
using SmartLocalization;
using DG.Tweening;

public class WardrobeSelectorHandler : MonoBehaviour
{
    public TextMeshProUGUI selectorText;

    public void SelectState(WardrobeStateBtn newState)
    {
        transform.DOMoveX(newState.transform.position.x, 0.5f);
        selectorText.text = LanguageManager.Instance.GetTextValue(newState.stateName);
    }
}
