/*
 * One wardrobe page. When opened, it picks its first state tab, or defaultSkinType if it has none,
 * moves the selector there and fills content with one WardrobeSkinElement per skin of that type.
 * SkinUpgradeHud reads contentPanel and scrollRect from the open pane for snapping, and calls
 * UpdateElements to redraw entries after equipping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WardrobePaneHud : MonoBehaviour
{
    public string paneName;
    public SkinType defaultSkinType;
    public WardrobeStateBtn[] statesTabs;
    public WardrobeSelectorHandler selectedHandler;
    public Transform content;
    public WardrobeSkinElement skinElementPrefab;

    public RectTransform contentPanel;
    public ScrollRect scrollRect;

    private List<WardrobeSkinElement> elements = new List<WardrobeSkinElement>();

    public void OpenPane()
    {
        gameObject.SetActive(true);
        ChangeState(statesTabs.Length > 0 ? statesTabs[0].skinType : defaultSkinType);
    }

    public void ClosePane()
    {
        gameObject.SetActive(false);
    }

    public void ChangeState(SkinType stateSkin)
    {
        // With state tabs, only a type matching one of them reloads content; any other type leaves
        // the pane as it is.
        if (statesTabs.Length > 0)
        {
            foreach (WardrobeStateBtn stateBtn in statesTabs)
            {
                if (stateSkin == stateBtn.skinType)
                {
                    selectedHandler.SelectState(stateBtn);
                    LoadContent(stateSkin);
                }
            }
        }
        else
        {
            LoadContent(defaultSkinType);
        }
    }

    public void LoadContent(SkinType skinType)
    {
        // Previous entries are destroyed and the list cleared, so switching states never
        // duplicates items.
        foreach(WardrobeSkinElement skinElement in elements)
        {
            Destroy(skinElement.gameObject);
        }

        elements.Clear();

        List<SkinData> skins = UpgradesManager.Instance.GetSkinsByType(skinType);
        foreach (SkinData skin in skins)
        {
            GameObject g = Instantiate(skinElementPrefab.gameObject, content);
            WardrobeSkinElement skinElement = g.GetComponent<WardrobeSkinElement>();
            // Each element resolves its SkinData from this key in its own Start.
            skinElement.skinKey = skin.nameKey;
            elements.Add(skinElement);
        }
    }

    public void UpdateElements()
    {
        foreach (WardrobeSkinElement element in elements)
        {
            element.UpdateState();
        }
    }
}
