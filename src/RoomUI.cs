/*
 * Shows one room entry with a thumbnail, its enemy count, its hard level and a one-based number.
 * The background is white when selected or focused, grey on hover and black otherwise. Clicks go
 * to RoomControllerUI, which owns selection and deletion. The selected flag is set from outside,
 * and UpdateState must then be called to repaint the colour, labels and thumbnail.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RoomUI : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
    public int roomId;
    public Image roomImg;
    public RoomData myRoom;
    public bool selected = false;
    public RoomControllerUI roomControllerUI;
    public TextMeshProUGUI enemiesNb;
    public TextMeshProUGUI hardLevelNb;
    public TextMeshProUGUI roomNb;

    private Image bg;
    private Sprite screenshotSprite;

    void Awake()
    {
        this.bg = GetComponent<Image>();
        this.bg.color = Color.black;
    }

    public void OnClick()
    {
        // Switching rooms is refused while roomDirty is set, and the controller shows an alert
        // instead; clicking the room that is already selected does nothing.
        if (!this.roomControllerUI.roomDirty)
        {
            if (this.roomControllerUI.currRoomSelected == null || this.roomControllerUI.currRoomSelected.roomId != this.roomId)
            {
                this.roomControllerUI.SelectRoom(this.roomId);
            }
        }
        else
        {
            this.roomControllerUI.ShowDirtyAlert();
        }
    }

    public void OnDeleteClick()
    {
        this.roomControllerUI.DeleteRoom(this.roomId);
    }

    public void OnSelect(BaseEventData eventData)
    {
        this.bg.color = Color.white;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (!this.selected)
        {
            this.bg.color = Color.black;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!this.selected)
        {
            this.bg.color = Color.gray;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!this.selected)
        {
            this.bg.color = Color.black;
        }
        else
        {
            this.bg.color = Color.white;
        }
    }

    public void UpdateState()
    {
        this.bg.color = Color.black;
        if (this.selected)
        {
            this.bg.color = Color.white;
        }
        this.enemiesNb.text = this.myRoom.waveTiles.Count.ToString();
        this.hardLevelNb.text = this.myRoom.hardLevel.ToString();
        // roomId is zero-based, so room 0 is shown as "#1".
        this.roomNb.text = "#" + (this.roomId + 1);
        this.GenerateScreenshot();
    }

    private void GenerateScreenshot()
    { 
        // The previous sprite and its texture are destroyed first, so repeated refreshes do not
        // leave extra textures behind.
        if (this.screenshotSprite != null)
        {
            Destroy(this.screenshotSprite.texture);
            Destroy(this.screenshotSprite);
        }
        // One pixel per tile: a cell is red when it holds a static tile or lies on the outer
        // border, grey otherwise. Pixel row i reads tile row height - i; with height 10, row 0
        // reads tile row 10 and row 9 reads tile row 1.
        Texture2D screenshot = new Texture2D(this.myRoom.width, this.myRoom.height);
        Color[] pixels = new Color[this.myRoom.width * this.myRoom.height];

        for (float i = 0; i < screenshot.height; i++)
        {
            for (float j = 0; j < screenshot.width; j++)
            {
                Color color = Color.grey;
                TileData tileData = this.myRoom.GetStaticTile(screenshot.height - (int)i, (int)j);
                if (tileData != null)
                {
                    color = Color.red;
                }
                else if (j == 0 || i == 0 || i > (screenshot.height - 2) || j > (screenshot.width - 2))
                {
                    color = Color.red;
                }
                // SetPixels takes row-major order starting from the bottom row, so index i * width
                // + j places row i, column j.
                pixels[(int)i * screenshot.width + (int)j] = color;
            }
        }

        screenshot.SetPixels(pixels);
        screenshot.Apply();
        // The rect covers the whole texture, and the pivot sits at its centre.
        this.screenshotSprite = Sprite.Create(screenshot,
            new Rect(0, 0, screenshot.width, screenshot.height), new Vector2(0.5f, 0.5f));
        this.roomImg.sprite = this.screenshotSprite;
    }
}
