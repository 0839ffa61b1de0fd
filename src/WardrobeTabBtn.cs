/*
 * A top-level wardrobe tab. Clicking switches the wardrobe to this tab's pane, selection fades a
 * highlight, and UpdateState recolours the button to show whether it is the active tab.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class WardrobeTabBtn : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public string tabName;
    public Image selectedImage;
    public Color activeColor;
    public Color inactiveColor;

    private Button myButton;

    void Start()
    {
        selectedImage.DOFade(0, 0);
        // UpdateState relies on this cached Button.
        myButton = GetComponent<Button>();
    }

    public void OnClick()
    {
        HellgateHud.Instance.skinUpgrades.ChangeTab(tabName);
    }

    public void OnSelect(BaseEventData eventData)
    {
        selectedImage.DOFade(1, 0.25f);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        selectedImage.DOFade(0, 0.25f);
    }

    public void UpdateState(string activeTabName)
    {
        // ColorBlock is a struct, so it is edited as a copy and must be assigned back for the
        // change to apply.
        ColorBlock cb = myButton.colors;

        // Both normal and highlighted colours are set, so the active marking holds whether or not
        // the pointer is over the button.
        if (tabName.Equals(activeTabName))
        {
            Color c = activeColor;
            cb.highlightedColor = c;
            cb.normalColor = c;
        }
        else
        {
            Color c = inactiveColor;
            cb.highlightedColor = c;
            cb.normalColor = c;
        }

        myButton.colors = cb;
    }
}
