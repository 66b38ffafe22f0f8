/*
 * Map panel in the in-game menu. It turns a mouse position, or a gamepad-moved target image, into
 * a world position around the player by scaling its offset from the map's centre. It highlights
 * the room under that point through hoveringMap. A click or the South button teleports the player
 * to a random spawnpoint in that room and closes the menu. ShowTarget switches the gamepad target
 * on or off and starts a half-second delay before teleporting is allowed.
 */
using UnityEngine;
using UnityEngine.Experimental.Input;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IngameMenu_Map : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Sprite targetSprite;

    private RawImage mapImage;
    private Transform player;
    private RectTransform rect;
    private Transform destination;
    private Room_Manager hoveredRoom;
    private Image targetImage;

    /// <summary>
    /// Set to 0.5 when the target is shown and counted down in unscaled time, because the open menu
    /// sets timeScale to 0. TeleportToRoom refuses while it is positive.
    /// </summary>
    private float mapActivatedDelay = 0f;

    private bool mouseHovering = false;

    // Start is called before the first frame update
    void Start()
    {
        // Builds the gamepad target as a child image, centred at 0.75 scale and hidden until
        // ShowTarget(true).
        targetImage = new GameObject("MapTarget", new System.Type[] { typeof(Image) }).GetComponent<Image>();
        targetImage.sprite = targetSprite;
        targetImage.transform.SetParent(transform, true);
        targetImage.transform.localPosition = Vector3.zero;
        targetImage.transform.localScale = Vector3.one * 0.75f;
        ShowTarget(false);

        mapImage = GetComponent<RawImage>();
        player = Manager.GetPlayer.transform;
    }

    public void SetRaycastTarget(bool allowRaycast)
    {
        mapImage.raycastTarget = allowRaycast;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Clicks teleport only while the player is in the menu, using the press position.
        if (Manager.GetPlayer.inMenu)
        {
            TeleportToRoom(eventData.pressPosition);
        }
    }

    void TeleportToRoom(Vector3 position)
    {
        if (mapActivatedDelay > 0) { return; }
        //Get world pos
        Vector3 mapPos = Camera.main.ScreenToWorldPoint(position) - Camera.main.ScreenToWorldPoint(transform.position);
        mapPos.y *= 1.5f;

        // The offset is divided by 5 and multiplied by 200, an overall factor of 40. A raw offset
        // of (1, 0.5) becomes (1, 0.75) after stretching, giving player position + (40, 30).
        Vector2 roomPos = (Vector2)player.transform.position + (Vector2)mapPos / 5 * 200;

        Room_Manager room = WorldGenManager.GetRoomAtPosition(roomPos);
        // Teleports only into an existing, discovered room, and only while Manager.AllowTeleport
        // is true.
        if (room && room.isRoomDiscovered && Manager.AllowTeleport)
        {
            // The teleport target transform is created once and reused.
            if (!destination)
            {
                destination = new GameObject("TeleportPoint").transform;
            }
            destination.transform.position = room.GetRandomSpawnpoint;
            Manager.GetPlayer.TriggerTeleport(0.6f, destination);
            // Passing true tells ToggleMenu the menu is open, so it closes it and restores
            // timeScale.
            Manager.m_instance.ToggleMenu(true);
        }
    }

    public void ShowTarget(bool visible)
    {
        // Showing is ignored without a gamepad; hiding always clears the colour and hover state
        // and recentres the target.
        if (visible && Gamepad.current == null) { return; }
        targetImage.color = visible ? Color.white : Color.clear;
        mouseHovering = visible;
        targetImage.transform.localPosition = Vector3.zero;
        mapActivatedDelay = visible ? 0.5f : 0f;
    }

    // Update is called once per frame
    void Update()
    {
        // For the mouse, hovering is set by pointer enter/exit; for the gamepad, it is set by
        // ShowTarget.
        if (mouseHovering)
        {
            mapActivatedDelay -= Time.unscaledDeltaTime;
            //Get world pos
            Vector3 mapPos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.ScreenToWorldPoint(transform.position);
            mapPos.y *= 1.5f;

            if (Gamepad.current != null)
            {
                // Stick input under 0.1 magnitude is dropped; otherwise the target moves 15 units
                // per frame, independent of frame time.
                Vector3 gamepadInput = Gamepad.current.leftStick.ReadValue();
                gamepadInput = gamepadInput.magnitude > 0.1f ? gamepadInput : Vector3.zero;
                targetImage.transform.position += gamepadInput * 15;
                // With a gamepad, the target image replaces the mouse as the point sampled on the
                // map.
                mapPos = Camera.main.ScreenToWorldPoint(targetImage.transform.position) - Camera.main.ScreenToWorldPoint(transform.position);
                mapPos.y *= 1.5f;
                if (Gamepad.current.buttonSouth.wasJustPressed)
                {
                    TeleportToRoom(targetImage.transform.position);
                }
            }

            Vector2 roomPos = (Vector2)player.transform.position + (Vector2)mapPos / 5 * 200;

            Room_Manager room = WorldGenManager.GetRoomAtPosition(roomPos);
            if (room)
            {
                // Clears the previous room's highlight when the point moves to another room;
                // moving off every room clears it as well.
                if (hoveredRoom && hoveredRoom != room) { hoveredRoom.hoveringMap = false; }
                hoveredRoom = room;
                if (room != null)
                {
                    room.hoveringMap = true;
                }
            }
            else if (hoveredRoom)
            {
                hoveredRoom.hoveringMap = false;
                hoveredRoom = null;
            }
        }
    }

    /// <summary>
    /// Only affects mouse use, so pointer events cannot end gamepad hovering.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (Gamepad.current == null)
        {
            mouseHovering = false;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (Gamepad.current == null)
        {
            mouseHovering = true;
        }
    }
}
