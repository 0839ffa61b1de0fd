/*
 * One cell of the editor grid, holding a static tile plus optional wave and reward tiles, along
 * with its row in posX and its column in posY. A click paints the controller's current brush into
 * the controller's active layer, and each change sets the controller's dirty flag. The controller
 * must assign myTileStatic and roomControllerUI before calling UpdateState, which reads both.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RoomSquareUI : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler {

    public Image squareImg;
    public TileBase myTileStatic;
    public TileBase myTileWave1;
    public TileBase myTileReward;
    public int posX;
    public int posY;
    public bool locked;
    public RoomControllerUI roomControllerUI;

    private Image squareBack;

    // --------------------

    private void Start() {
        squareBack = GetComponent<Image>();
        squareBack.color = Color.black;
    }

    public void OnClick() {
        // Locked squares, and an empty or unnamed brush, ignore clicks.
        if (!locked && roomControllerUI.currTileSelected != null && !string.IsNullOrEmpty(roomControllerUI.currTileSelected.nameKey)) {
            SetTile(roomControllerUI.currLayer);
        }
    }

    public void OnSelect(BaseEventData eventData) {
        // Hover and focus highlight the square red when it is locked and white otherwise.
        if (locked) {
            squareBack.color = Color.red;
        } else {
            squareBack.color = Color.white;
        }
    }

    public void OnDeselect(BaseEventData eventData) {
        squareBack.color = Color.black;
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (locked) {
            squareBack.color = Color.red;
        } else {
            squareBack.color = Color.white;
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        squareBack.color = Color.black;
    }

    public void UpdateState() {
        // The static sprite is the base at full opacity. On the wave or reward layer, that layer's
        // tile replaces it when set. On the static layer, a non-ground wave tile, or else a
        // non-ground reward tile, replaces it at 25% opacity as a hint.
        squareImg.sprite = myTileStatic.tileImg;
        squareImg.color = new Color(1, 1, 1, 1);
        if (roomControllerUI.currLayer == RoomLayerType.Wave && myTileWave1 != null && !string.IsNullOrEmpty(myTileWave1.nameKey)) {
            squareImg.sprite = myTileWave1.tileImg;
        } else if (roomControllerUI.currLayer == RoomLayerType.Reward && myTileReward != null && !string.IsNullOrEmpty(myTileReward.nameKey)) {
            squareImg.sprite = myTileReward.tileImg;
        } else if(roomControllerUI.currLayer == RoomLayerType.Static) {
            if(myTileWave1 != null && !string.IsNullOrEmpty(myTileWave1.nameKey) && myTileWave1.type != TileType.Ground) {
                squareImg.sprite = myTileWave1.tileImg;
                squareImg.color = new Color(1, 1, 1, 0.25f);
            } else if(myTileReward != null && !string.IsNullOrEmpty(myTileReward.nameKey) && myTileReward.type != TileType.Ground) {
                squareImg.sprite = myTileReward.tileImg;
                squareImg.color = new Color(1, 1, 1, 0.25f);
            }            
        }
    }

    /// <summary>
    /// A static change to anything but ground wipes the wave and reward tiles, matching
    /// SaveCurrentRoom, which drops them on such squares anyway. Wave and reward tiles go only on
    /// ground squares, and repainting the same type does nothing.
    /// </summary>
    private void SetTile(RoomLayerType layer) {
        if(layer == RoomLayerType.Static) {
            if(myTileStatic.type != roomControllerUI.currTileSelected.type) {
                if(roomControllerUI.currTileSelected.type != TileType.Ground) {
                    myTileWave1 = null;
                    myTileReward = null;
                }
                myTileStatic = roomControllerUI.currTileSelected;
                roomControllerUI.roomDirty = true;
                UpdateState();
            }
        } else {
            if(myTileStatic.type != TileType.Ground) {
                return;
            }
            if (layer == RoomLayerType.Wave) {
                if (myTileWave1 == null || myTileWave1.type != roomControllerUI.currTileSelected.type) {
                    myTileWave1 = roomControllerUI.currTileSelected;
                    roomControllerUI.roomDirty = true;
                    UpdateState();
                }
            } else if (layer == RoomLayerType.Reward) {
                if (myTileReward == null || myTileReward.type != roomControllerUI.currTileSelected.type) {
                    myTileReward = roomControllerUI.currTileSelected;
                    roomControllerUI.roomDirty = true;
                    UpdateState();
                }
            }
        }
    }
}
