/*
 * Tab button for one room layer. Clicking it hands the tab to the controller, which marks one tab
 * selected and calls UpdateState on all three. The background is white when selected, gray under
 * the pointer otherwise, and black at rest.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RoomLayerUI : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler {

    public RoomLayerType layerType;
    public bool selected;
    public RoomControllerUI roomControllerUI;

    private Image bg;

    // -------------------

    void Awake() {
        // Cached in Awake so that UpdateState, called by the controller, can find it.
        bg = GetComponent<Image>();
        bg.color = Color.black;
    }

    public void OnClick() {
        roomControllerUI.SelectLayer(this);
    }

    public void OnSelect(BaseEventData eventData) {
        // Focus turns the background white even on an unselected tab, and leaving focus reverts it
        // only when the tab is not selected.
        bg.color = Color.white;
    }

    public void OnDeselect(BaseEventData eventData) {
        if (!selected) {
            bg.color = Color.black;
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (!selected) {
            bg.color = Color.gray;
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (!selected) {
            bg.color = Color.black;
        } else {
            bg.color = Color.white;
        }
    }

    public void UpdateState() {
        bg.color = Color.black;
        if (selected) {
            bg.color = Color.white;
        }
    }
}
