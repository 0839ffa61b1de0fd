/*
 * Lets a single room be played from the editor panels. It builds a Room3D from the given RoomData,
 * drops the player in, starts the wave from a button and tears the room down on exit. Player input
 * stays off outside play.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class RoomTest : MonoBehaviour
{
    public GameObject roomEditorMainPanel;
    public GameObject roomEditorPlayPanel;
    public TextMeshProUGUI roomName;

    private Room3D currRoom;
    private GameObject currTestRoom;

    private bool roomStarted;

    private void Start()
    {
        GameController.Instance.player.states.canActions = false;
        GameController.Instance.player.states.canMove = false;
        GameController.Instance.player.canControl = false;
    }

    private void Update()
    {
        // Once the room clears, the start button works again.
        if (currRoom != null && currRoom.cleared)
        {
            roomStarted = false;
        }
    }

    public void Generate3DRoom(RoomData myRoomData)
    {
        // Unity's bool conversion of an Object is false for a destroyed or missing object, so only
        // a live previous room is destroyed.
        if (!!currTestRoom)
        {
            Destroy(currTestRoom);
        }

        roomStarted = false;

        GameObject myRoom = new GameObject();
        myRoom.transform.SetParent(this.transform);
        myRoom.transform.position = new Vector3(myRoomData.position.x, this.transform.position.y, myRoomData.position.y);
        myRoom.name = "Room Test (" + myRoomData.roomNb + ")";
        Room3D r3D = myRoom.AddComponent<Room3D>();
        r3D.Init(myRoomData);
        r3D.GenerateRoom();

        currRoom = r3D;
        currTestRoom = myRoom;

        // With the room at position 0,0, (1.5, 1.5) is the center of the first interior cell, one
        // in from the corner walls.
        GameController.Instance.player.transform.position = new Vector3(1.5f, r3D.centroid.y + 1, 1.5f);

        roomName.text = "Room #" + myRoomData.roomNb;
        roomEditorMainPanel.SetActive(false);
        roomEditorPlayPanel.SetActive(true);

        GameController.Instance.player.states.canActions = true;
        GameController.Instance.player.states.canMove = true;
        GameController.Instance.player.canControl = true;
    }

    /// <summary>
    /// Starts the wave once per clear; entry triggers are bypassed, so no doors are sealed.
    /// </summary>
    public void StartRoomBtn()
    {
        if (!roomStarted)
        {
            roomStarted = true;
            currRoom.GenerateElements();
        }
    }

    public void GodModeChangeBtn(bool selected)
    {
        GameController.Instance.player.plCharacter.godmode = selected;
    }

    public void ExitBtn()
    {
        if (!!currTestRoom)
        {
            Destroy(currTestRoom);
        }
        currTestRoom = null;

        GameController.Instance.player.states.canActions = false;
        GameController.Instance.player.states.canMove = false;
        GameController.Instance.player.canControl = false;
        roomEditorMainPanel.SetActive(true);
        roomEditorPlayPanel.SetActive(false);
    }
}
