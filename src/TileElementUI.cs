/*
 * One tile button: clicking passes its tile's type to RoomControllerUI as the brush. The
 * background colour shows its state: black when idle, grey on hover, red on hover when locked, and
 * white when focused or selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TileElementUI : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, 
                          IPointerExitHandler
{
    public Image squareImg;
    public TileBase myTile;
    public bool locked = false;
    public bool selected = false;
    public RoomControllerUI roomControllerUI;

    private Image squareBack;

    void Awake()
    {
        this.squareBack = GetComponent<Image>();
        this.squareBack.color = Color.black;
    }

    public void OnClick()
    {
        this.roomControllerUI.SelectTileBrush(this.myTile.type);
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Focus turns the background white whether or not selected is set; losing focus reverts to
        // black only when the tile is not selected.
        this.squareBack.color = Color.white;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (!this.selected)
        {
            this.squareBack.color = Color.black;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Locked takes precedence over selected, so a locked tile that is selected still turns red
        // on hover.
        if (this.locked)
        {
            this.squareBack.color = Color.red;
        }
        else if (!this.selected)
        {
            this.squareBack.color = Color.gray;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!this.selected)
        {
            this.squareBack.color = Color.black;
        }
        else
        {
            this.squareBack.color = Color.white;
        }
    }

    /// <summary>
    /// Call after changing myTile or selected; it refreshes the sprite and sets the colour from
    /// selected alone, dropping any hover or focus colour.
    /// </summary>
    public void UpdateState()
    {
        this.squareImg.sprite = this.myTile.tileImg;
        this.squareBack.color = Color.black;

        if (this.selected)
        {
            this.squareBack.color = Color.white;
        }
    }
}
