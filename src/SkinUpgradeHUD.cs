/*
 * Drives two menus: a wardrobe where skins are equipped, and a skin shop whose stock is
 * regenerated every hourToShop hours and otherwise restored from saved data. Opening either menu
 * puts the game in the menu state and freezes the player. Closing either restores the in-game
 * state, gives back movement with actions still off, and saves every skin's blocked and selected
 * flags. Wardrobe tab clicks go through ChangeTab to the matching WardrobePaneHud, whose scroll
 * references SnapTo then uses. The shop builds one SkinShopElement per stocked skin under
 * shopContent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using TMPro;
using SmartLocalization;
using System;

public class SkinUpgradeHud : MonoBehaviour
{
    public GameObject mainPanel;
    public GameObject shopPanel;

    public WardrobeTabBtn[] tabs;
    public WardrobePaneHud[] panes;

    public RectTransform contentPanel;
    public ScrollRect scrollRect;

    [Space]
    public int hourToShop;
    public TextMeshProUGUI shopText;
    public Transform shopContent;
    public SkinShopElement skinShopElementPrefab;
    [Space]
    public SkinShopWindow skinWindowManager;
    public SkinShopSpecialWindow skinWindowSpecialManager;
    public Button firstEyecoinElement;
    public Button firstKeyElement;

    /// <summary>
    /// Shop entries currently instantiated; LoadShopContent destroys and rebuilds them.
    /// </summary>
    private List<SkinShopElement> skinShopElements = new List<SkinShopElement>();
    /// <summary>
    /// Original shopText, holding the %time% placeholder, captured on first use so each refresh
    /// substitutes into the template rather than into text already filled in.
    /// </summary>
    private string shopTextTemplate;
    [Space]
    public List<SkinShopTab> shopTabList = new List<SkinShopTab>();
    public List<GameObject> shopPanelList = new List<GameObject>();
    /// <summary>
    /// Set by either Open method and cleared by either Close method; Update only listens for close
    /// input while it is true.
    /// </summary>
    [HideInInspector] public bool isOpened;

    void Start()
    {
        mainPanel.SetActive(false);
        shopPanel.SetActive(false);
    }

    void Update()
    {
        if (isOpened)
        {
            // Any of the three inputs runs both close methods, whichever panel is open, so both
            // paths save and return to the in-game state.
            if (GameController.Instance.player.inputHandler.playerActions.Power.WasPressed ||
                GameController.Instance.player.inputHandler.playerActions.Escape.WasPressed ||
                GameController.Instance.player.inputHandler.playerActions.Start.WasPressed)
            {
                CloseShop();
                CloseWardrobe();
            }
        }
    }

	#region WARDROBE
	public void OpenWardrobe()
    {

		// The menu state together with cleared movement and action flags keeps the player still
		// while browsing.
		GameController.Instance.currentGameState = GameStateType.inMenu;

        GameController.Instance.player.states.canMove = GameController.Instance.player.states.canActions = false;

        mainPanel.SetActive(true);
        isOpened = true;
        // Focuses the first tab for controller navigation and then opens its pane; tabs must not
        // be empty.
        tabs[0].GetComponent<Button>().Select();

        ChangeTab(tabs[0].tabName);
    }

    public void CloseWardrobe()
    {
        // Movement is given back here, while actions are set to false.
        GameController.Instance.player.states.canMove = true;

        GameController.Instance.player.states.canActions = false;

        mainPanel.SetActive(false);

        isOpened = false;

		GameController.Instance.currentGameState = GameStateType.inGame;

        // Saves equip changes made in the wardrobe.
        SaveSkinState();
    }

    #endregion

    #region SHOP

    public void OpenShop()
    {
		GameController.Instance.currentGameState = GameStateType.inMenu;

        GameController.Instance.player.states.canMove = GameController.Instance.player.states.canActions = false;

        shopPanel.SetActive(true);
        isOpened = true;

        // Refreshes or regenerates the stock and countdown text before the default tab selects the
        // first entry.
        UpdateShopContent();

        ShopChangeTab("SkinsTab");
    }

    public void CloseShop()
    {
        // Closes any open purchase windows before hiding the shop.
        skinWindowManager.CloseWindow();
        skinWindowSpecialManager.CloseWindow();
        GameController.Instance.player.states.canMove = true;

        GameController.Instance.player.states.canActions = false;

        shopPanel.SetActive(false);

        isOpened = false;

		GameController.Instance.currentGameState = GameStateType.inGame;
        SaveSkinState();
    }

    public void ShopChangeTab(string tabName)
    {
        // Tab buttons are matched by GameObject name; only the one whose name equals tabName is
        // active, and every tab redraws itself.
        foreach (SkinShopTab t in shopTabList)
        {

            if (tabName.Equals(t.gameObject.name))
            {
                t.active = true;
            }
            else
            {
                t.active = false;
            }
            t.UpdateView();
        }

        foreach (GameObject p in shopPanelList)
        {
            p.SetActive(false);
        }

        // Any name other than the two cases, including "SkinsTab", shows the first panel.
        // shopPanelList needs at least three panels, in the order skins, eyecoins, consumables.
        switch (tabName)
        {
            default:

                shopPanelList[0].SetActive(true);
                if (skinShopElements.Count > 0)
                {
                    skinShopElements[0].GetComponent<Button>().Select();
                }

                break;
            case "EyecoinsTab":
                shopPanelList[1].SetActive(true);
                firstEyecoinElement.Select();
                break;
            case "ConsumableTab":
                shopPanelList[2].SetActive(true);
                firstKeyElement.Select();
                break;
        }
    }
    #endregion

    public void ChangeTab(string tabName)
    {
        foreach (WardrobeTabBtn t in tabs)
        {
            t.UpdateState(tabName);
        }

        ChangePane(tabName);
    }

    public void ChangePane(string paneName)
    {
        foreach (WardrobePaneHud p in panes)
        {
            if (p.paneName.Equals(paneName))
            {
                // Takes over the open pane's content and ScrollRect so that SnapTo scrolls the
                // visible list.
                contentPanel = p.contentPanel;
                scrollRect = p.scrollRect;
                p.OpenPane();
            }
            else
            {
                p.ClosePane();
            }
        }
    }

    public void SaveSkinState()
    {
        SaveData sd = GameController.Instance.persistenceController.saveData;

        // The saved skin list is rebuilt from UpgradesManager: each entry gets level 0 plus its
        // blocked and selected flags, then the whole save is written.
        sd.skins.Clear();

        foreach (SkinData s in UpgradesManager.Instance.skins)
        {
            sd.skins.Add(new SavedUpgrade(s.nameKey, 0, s.blocked, s.selected));
        }

        GameController.Instance.SaveData();
    }

    public void UpdatePane()
    {
        foreach (WardrobePaneHud p in panes)
        {
            if (p.gameObject.activeSelf)
            {
                p.UpdateElements();
            }
        }
    }

    public void SelectSkinElement(SkinData skinData)
    {
        // Searches shop entries only, not wardrobe ones. Each matching key is selected in turn, so
        // the last match keeps focus.
        foreach (SkinShopElement skin in skinShopElements)
        {
            if (skin.skinKey == skinData.nameKey)
            {
                skin.GetComponent<Button>().Select();
            }
        }
    }

    private void LoadShopContent(List<SkinData> skinList)
    {
        foreach (SkinShopElement skinElement in skinShopElements)
        {
            // Destroy completes at the end of the frame, but the list is cleared at once, so only
            // new entries are tracked.
            Destroy(skinElement.gameObject);
        }
        skinShopElements.Clear();

        foreach (SkinData skin in skinList)
        {
            GameObject g = Instantiate(skinShopElementPrefab.gameObject, shopContent);
            SkinShopElement skinElement = g.GetComponent<SkinShopElement>();
            skinElement.skinKey = skin.nameKey;
            skinShopElements.Add(skinElement);
        }

        if (skinShopElements.Count > 0)
        {
            skinShopElements[0].GetComponent<Button>().Select();
        }
    }

    public void UpdateShopElements()
    {
        foreach (SkinShopElement element in skinShopElements)
        {
            element.UpdateState();
        }
    }

    public void UpdateShopContent()
    {
        List<SkinData> skinList;

        // Seconds since the Unix epoch, taken from UTC to match the saved generation time.
        System.TimeSpan difference = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0);
        long tstamp = (long)difference.TotalSeconds;

        // Stock expires once now passes lastShopGeneration plus the rotation. For example,
        // generated at 1,000,000 with hourToShop 24, it regenerates when tstamp exceeds 1,086,400.
        if (tstamp > GameController.Instance.persistenceController.saveSkinsData.lastShopGeneration + (hourToShop * 3600))
        {
            skinList = GenerateShopSkins();
        }
        else
        {
            skinList = RestoreShopSkins();
        }

        // Computed after any regeneration, so fresh stock shows the full rotation. For example,
        // 5,430 seconds left reads "1 hour and 30 minutes".
        long timeRemaining = (GameController.Instance.persistenceController.saveSkinsData.lastShopGeneration + (hourToShop * 3600)) - tstamp;
        TimeSpan t = TimeSpan.FromSeconds(timeRemaining);
        string s = string.Empty;
        // Spanish gets its own wording and every other language gets English. Hours and minutes
        // appear only when nonzero, and seconds only when both are zero.
        if (GameController.Instance.persistenceController.saveSettings.language.Equals("es"))
        {
            if (t.Hours > 0)
            {
                s = t.Hours + (t.Hours > 1 ? " horas" : " hora");
            }

            if (t.Minutes > 0)
            {
                s += (t.Hours > 0 ? " y " : string.Empty) + t.Minutes + " minutos";
            }

            if (string.IsNullOrEmpty(s))
            {
                s = t.Seconds + " segundos";
            }
        }
        else
        {
            if (t.Hours > 0)
            {
                s = t.Hours + (t.Hours > 1 ? " hours" : " hour");
            }

            if (t.Minutes > 0)
            {
                s += (t.Hours > 0 ? " and " : string.Empty) + t.Minutes + " minutes";
            }

            if (string.IsNullOrEmpty(s))
            {
                s = t.Seconds + " seconds";
            }
        }

        if (shopTextTemplate == null)
        {
            shopTextTemplate = shopText.text;
        }
        shopText.text = shopTextTemplate.Replace("%time%", s);

        // Filled from either the regenerated or the restored list, after the countdown text is
        // set.
        LoadShopContent(skinList);
    }

    private List<SkinData> RestoreShopSkins()
    {
        List<SkinData> skins = new List<SkinData>();

        foreach (SavedUpgrade s in GameController.Instance.persistenceController.saveSkinsData.shopSkins)
        {
            // Each saved id is resolved back to its SkinData, keeping the saved order.
            skins.Add(UpgradesManager.Instance.GetSkinByKey(s.id));
        }

        return skins;
    }

    private List<SkinData> GenerateShopSkins()
    {
        List<SkinData> skins = UpgradesManager.Instance.GetSkinsForShop();

        // With more than six candidates, six distinct skins are drawn at random, each pick removed
        // so it cannot repeat. Six or fewer are all used, in the order returned.
        if (skins.Count > 6)
        {
            List<SkinData> shop = new List<SkinData>();
            for (int i = 0; i < 6; i++)
            {
                SkinData skin = skins[UnityEngine.Random.Range(0, skins.Count)];
                shop.Add(skin);
                skins.Remove(skin);
            }

            skins = shop;
        }

        System.TimeSpan difference = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0);
        long tstamp = (long)difference.TotalSeconds;

        // The new time and stock are saved at once, so reopening before expiry restores the same
        // list.
        GameController.Instance.persistenceController.saveSkinsData.lastShopGeneration = tstamp;
        GameController.Instance.persistenceController.saveSkinsData.shopSkins.Clear();
        foreach (SkinData s in skins)
        {
            SavedUpgrade su = new SavedUpgrade(s.nameKey, 0, false, false);

            GameController.Instance.persistenceController.saveSkinsData.shopSkins.Add(su);
        }

        GameController.Instance.persistenceController.SaveSkinsData();

        return skins;
    }

    public void SnapTo(RectTransform target)
    {
        // Flushes the layout so the positions read below are current.
        Canvas.ForceUpdateCanvases();

        // Offset between content and target in the ScrollRect's local space; anchoring the content
        // there brings the target to where the content origin sits. Only the vertical part is
        // kept.
        Vector2 sp = (Vector2)scrollRect.transform.InverseTransformPoint(contentPanel.position) - (Vector2)scrollRect.transform.InverseTransformPoint(target.position);
        sp.x = 0;

        // Upper limit is the content height minus twice the parent's local y, capping how far the
        // list can be pushed.
        float maxScroll = contentPanel.sizeDelta.y - contentPanel.parent.GetComponent<RectTransform>().localPosition.y * 2;

        if (sp.y > maxScroll)
        {
            sp.y = maxScroll;
        }

        // Replaces any running scroll tween so quick selection changes retarget instead of
        // stacking.
        contentPanel.DOKill();
        contentPanel.DOAnchorPos(sp, 0.25f);
    }
}
