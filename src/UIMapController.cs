/*
 * Builds and drives a minimap from UI image prefabs under a rooms panel and a transits panel, with
 * a handle panel that follows the player. Init walks the level generator's room grid recursively
 * from its first room. The public Generate instead lays out each room of the map generator from
 * stored positions and sizes. MoveMap scrolls both panels one room step, and ResizeMap switches
 * between a small and a large view. If there is no map generator a quarter-second after start, the
 * map hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMapController : MonoBehaviour
{
	[Header("Sprites")]
	public Sprite currentSprite;
	public Sprite roomSprite;
	public Sprite finalSprite;


	[Header("Panels")]
	public RectTransform handle;
	public RectTransform transits;
	public RectTransform rooms;

	[Header("Prefabs")]
	public GameObject roomGO;
	public GameObject transitGO;

	private RectTransform mapRect;

	/// <summary>
	/// Half of roomOffset, so a transit sits midway between two neighbouring rooms.
	/// </summary>
	private float transitOffset = 23.0f;
	/// <summary>
	/// Distance between neighbouring room centres in the grid layout, and the scroll step of
	/// MoveMap.
	/// </summary>
	private float roomOffset = 46.0f;

    // Start is called before the first frame update
    void Start()
    {
    	mapRect = GetComponent<RectTransform>();

        DOVirtual.DelayedCall(0.25f, ()=> 
        { 
            if(GameController.Instance.mapGenerator == null)
            {
                gameObject.SetActive(false);
            }
        });
    }

    public void Init()
    {
    	Generate(GameController.Instance.levelGenerator.rooms[0],
    		0.0f, 0.0f);
    }

    public void ResizeMap(bool big)
    {
        if(big)
        {
            mapRect.DOKill();
            mapRect.DOAnchorPos(new Vector2(-40.0f, 95.0f), 1.0f).
                SetEase(Ease.OutBounce).SetUpdate(true);
            mapRect.DOSizeDelta(new Vector2(1190.0f, 800.0f), 1.0f).
                SetEase(Ease.OutBounce).SetUpdate(true);
        }    
        else
        {
            mapRect.DOKill();
            mapRect.DOAnchorPos(new Vector2(-8.0f, 250.0f), 0.5f).
                SetEase(Ease.OutBounce).SetUpdate(true);
            mapRect.DOSizeDelta(new Vector2(250.0f, 250.0f), 0.5f).
                SetEase(Ease.OutBounce).SetUpdate(true);
        }    
    }

    public void MoveMap(CardinalType cardinal)
    {
    	float x = 0.0f;
    	float y = 0.0f;


    	// Scrolls against the move: going North shifts both panels by -46 in y, and East shifts
    	// them by -46 in x.
    	switch(cardinal)
    	{
    		case CardinalType.North: { y = -roomOffset; } break;
    		case CardinalType.South: { y = roomOffset; } break;
    		case CardinalType.West: { x = roomOffset; } break;
    		case CardinalType.East: { x = -roomOffset; } break;
    	}

    	rooms.DOAnchorPos(new Vector2(x, y) +
    		rooms.anchoredPosition, 0.2f);
    	transits.DOAnchorPos(new Vector2(x, y) + 
    		transits.anchoredPosition, 0.2f);
    }

    public void Generate()
    {
        Color transitColor = new Color();
        Color roomColor = new Color();
        Color finalColor = new Color();
        Color initialColor = new Color();
        // Parses fixed hex colours for transits, ordinary rooms, the initial room and the final
        // room.
        ColorUtility.TryParseHtmlString("#6a3b43ff", out transitColor);
        ColorUtility.TryParseHtmlString("#df93a0ff", out roomColor);
        ColorUtility.TryParseHtmlString("#c9b1b5ff", out initialColor);
        ColorUtility.TryParseHtmlString("#f56079ff", out finalColor);

        foreach (Room3D room in GameController.Instance.mapGenerator.rooms3D)
        {
        	// Each room first gets an outline image, made from the transit prefab, with a
        	// bottom-left pivot at the room's stored position and sized to it. Only the initial
        	// room's outline starts visible.
        	GameObject uiRoom = Instantiate(transitGO);
            uiRoom.name = room.name;
	        uiRoom.transform.SetParent(rooms);
	        RectTransform roomParent = uiRoom.GetComponent<RectTransform>();
	        roomParent.pivot = new Vector2(0, 0);
	        roomParent.anchoredPosition = 
	            new Vector2(room.roomData.position.x,
	            	room.roomData.position.y);
	        roomParent.sizeDelta = 
	        	new Vector2(room.roomData.width, 
	        		room.roomData.height);
	        roomParent.localScale = Vector3.one;
            roomParent.GetComponent<Image>().color = transitColor;
            if(room.roomData.roomType != RoomType.Initial)
            {
		        uiRoom.SetActive(false);
            }

        	// uiElements receives the outline, then the inner part, then one marker per door, in
        	// that order.
        	room.uiElements.Add(uiRoom);

            GameObject roomPart = Instantiate(transitGO);
            roomPart.transform.SetParent(rooms);
            RectTransform rp = roomPart.GetComponent<RectTransform>();
            rp.pivot = new Vector2(0, 0);
            // The inner part is inset by half a unit on every side, leaving an outline border: a
            // room at (10, 20) of size 8 by 6 gets a 7 by 5 part at (10.5, 20.5).
            rp.anchoredPosition = 
                new Vector2(room.roomData.position.x + 0.5f,
                    room.roomData.position.y + 0.5f);
            rp.sizeDelta = 
                new Vector2(room.roomData.width - 1, 
                    room.roomData.height - 1);
            rp.localScale = Vector3.one;
            roomPart.SetActive(false);
            // The initial and final rooms show their inner part from the start; ordinary rooms
            // keep it hidden.
            if(room.roomData.roomType == RoomType.Initial)
            {
                roomPart.SetActive(true);
                rp.GetComponent<Image>().color = initialColor;
            }
            else if(room.roomData.roomType == RoomType.Final)
            {
                roomPart.SetActive(true);
                rp.GetComponent<Image>().color = finalColor;
            }
            else
            {
                rp.GetComponent<Image>().color = roomColor;
            }

            room.uiElements.Add(roomPart);

	    	foreach(Vector3 cavePart in 
                room.roomData.doorPositions)
	    	{
                GameObject roomPartt = Instantiate(transitGO);
                roomPartt.transform.SetParent(transits);
                RectTransform rpt = roomPartt.GetComponent<RectTransform>();
                rpt.pivot = new Vector2(0, 0);
                // Door markers are offset by -0.62 on both axes and shrunk to an eighth; they
                // start visible only for the initial and final rooms.
                rpt.anchoredPosition = new Vector2(
                    room.roomData.position.x + cavePart.x - 0.62f,
                        room.roomData.position.y + cavePart.y - 0.62f);
                rpt.localScale = new Vector3(0.125f,
                    0.125f, 0.125f);
                if(room.roomData.roomType != RoomType.Initial &&
                    room.roomData.roomType != RoomType.Final)
                {
                    roomPartt.SetActive(false);
                }

                room.uiElements.Add(roomPartt);
	    	}
        }

        UpdateMapPos();
    }

    /// <summary>
    /// Depth-first build of the grid map: a room's uiImage doubles as the visited mark, so each
    /// room is drawn once even when several neighbours lead to it.
    /// </summary>
    private void Generate(LevelGeneration.Room room,
    	float xOffset, float yOffset)
    {
    	GameObject roomGO = GenerateRoom(xOffset, yOffset);

    	if(null != roomGO)
    	{
    		Image roomImage = roomGO.GetComponent<Image>();

    		if(null != roomImage)
    		{
    			room.uiImage = roomImage;
    		}

    		RectTransform roomTransform =
    			roomGO.GetComponent<RectTransform>();

    		if(null != roomTransform)
    		{
    			// UP
    			if(room.scheme.neighbors[0] != null &&
    				null == room.scheme.neighbors[0].room.uiImage)
    			{
    				// Neighbour slots are 0 up, 1 down, 2 left and 3 right; up lowers y by
    				// roomOffset and right raises x.
    				Generate(room.scheme.neighbors[0].room,
    					xOffset, yOffset - roomOffset);

    				// Each transit sits half a step towards its neighbour: a room at (0, 0) with
    				// its upper neighbour at (0, -46) gets a transit at (0, -23).
    				room.transitImages[0] = GenerateTransit(
    					roomTransform.anchoredPosition.x,
    					roomTransform.anchoredPosition.y - transitOffset);
    				room.transitImages[0].gameObject.SetActive(false);
    			}

    			// DOWN
    			if(room.scheme.neighbors[1] != null &&
    				null == room.scheme.neighbors[1].room.uiImage)
    			{
    				Generate(room.scheme.neighbors[1].room,
    					xOffset, yOffset + roomOffset);

    				room.transitImages[1] = GenerateTransit(
    					roomTransform.anchoredPosition.x,
    					roomTransform.anchoredPosition.y + transitOffset);
    				room.transitImages[1].gameObject.SetActive(false);
    			}

    			// LEFT
    			if(room.scheme.neighbors[2] != null &&
    				null == room.scheme.neighbors[2].room.uiImage)
    			{
    				Generate(room.scheme.neighbors[2].room,
    					xOffset - roomOffset, yOffset);

    				room.transitImages[2] = GenerateTransit(
    					roomTransform.anchoredPosition.x - transitOffset,
    					roomTransform.anchoredPosition.y);
    				room.transitImages[2].gameObject.SetActive(false);
    			}

    			// RIGHT
    			if(room.scheme.neighbors[3] != null &&
    				null == room.scheme.neighbors[3].room.uiImage)
    			{
    				Generate(room.scheme.neighbors[3].room,
    					xOffset + roomOffset, yOffset);

    				room.transitImages[3] = GenerateTransit(
    					roomTransform.anchoredPosition.x + transitOffset,
    					roomTransform.anchoredPosition.y);
    				room.transitImages[3].gameObject.SetActive(false);
    			}
    		}

    		// Every room built this way starts hidden, the first room included.
    		roomGO.SetActive(false);
    	}
    }

    private GameObject GenerateRoom(float x, float y)
    {
    	// Here roomGO is the prefab field, not the local of the same name in Generate.
    	GameObject instance = Instantiate(roomGO);

    	if(null != instance)
    	{
    		instance.transform.SetParent(rooms);
    		RectTransform roomTransform = instance.GetComponent<RectTransform>();

    		if(null != roomTransform)
    		{
    			roomTransform.anchoredPosition = new Vector2(x, y);
    			roomTransform.localScale = Vector3.one;
    		}
    	}

    	return instance;
    }

    private Image GenerateTransit(float x, float y)
    {
    	GameObject instance = Instantiate(transitGO);

    	if(null != instance)
    	{
    		instance.transform.SetParent(transits);
    		RectTransform imgTransform = instance.GetComponent<RectTransform>();

    		if(null != imgTransform)
    		{
    			imgTransform.anchoredPosition = new Vector2(x, y);
    			imgTransform.localScale = Vector3.one;
    		}

    		return instance.GetComponent<Image>();
    	}

    	return null;
    }

    /// <summary>
    /// Each tween's completion calls this method again, so the handle follows the player every
    /// 0.125 s. It maps world x and z to map x and y with the sign flipped, and the loop ends once
    /// the player is gone.
    /// </summary>
    private void UpdateMapPos()
    {
        if(GameController.Instance.player != null)
        {
            handle.DOAnchorPos(new Vector2(-GameController.Instance.
                player.transform.position.x,
                    -GameController.Instance.
                    player.transform.position.z), 0.125f).
                OnComplete(UpdateMapPos);
        }
    }
}
