/*
 * One wardrobe entry, showing a skin's localized name, description and icon, and whether it is
 * locked, equipped or equippable. Clicking an unlocked entry makes it the current skin, re-equips
 * the player and redraws the open pane. Selecting it fades in the highlight and, except on
 * handheld devices, scrolls the list to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using TMPro;

public class WardrobeSkinElement : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    public string skinKey;
    public TextMeshProUGUI skinTitle;
    public TextMeshProUGUI skinDescription;
    public Image skinImg;
    public Image equipImg;
    public Image equippedImg;
    public Image selectedImg;
    public Image blockedImg;

    private SkinData mySkin;

    void Start()
    {
        // skinKey is assigned by WardrobePaneHud.LoadContent right after instantiation, before
        // this runs.
        mySkin = UpgradesManager.Instance.GetSkinByKey(skinKey);
        // A zero-duration fade hides the highlight at once.
        selectedImg.DOFade(0, 0);

        UpdateState();
    }

    public void OnClick()
    {
        // Refreshes before the lock check, so a click on a locked entry still redraws.
        UpdateState();

        if (mySkin.blocked)
            return;

        UpgradesManager.Instance.SetSkin(mySkin);

        GameController.Instance.player.skinManager.Equip();

        HellgateHud.Instance.skinUpgrades.UpdatePane();
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (SystemInfo.deviceType != DeviceType.Handheld)
            HellgateHud.Instance.skinUpgrades.SnapTo(GetComponent<RectTransform>());

        selectedImg.DOFade(1, 0.25f);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        selectedImg.DOFade(0, 0.25f);
    }

    public void UpdateState()
    {
        skinTitle.text = mySkin.GetI18nName();
        skinDescription.text = mySkin.GetI18nDescription();
        skinImg.sprite = mySkin.icon;

        // Locked entries hide both equip markers; otherwise exactly one of equipped or equip
        // shows, depending on selected.
        if (mySkin.blocked)
        {
            blockedImg.gameObject.SetActive(true);
            equippedImg.gameObject.SetActive(false);
            equipImg.gameObject.SetActive(false);
        }
        else
        {
            blockedImg.gameObject.SetActive(false);
            if (mySkin.selected)
            {
                equippedImg.gameObject.SetActive(true);
                equipImg.gameObject.SetActive(false);
            }
            else
            {
                equippedImg.gameObject.SetActive(false);
                equipImg.gameObject.SetActive(true);
            }
        }
    }
}
