/*
 * Spawns a spinning UI crosshair under this object and steers it every frame. Without a gamepad it
 * sits on the mouse position. With one, it heads toward the screen point of the player's head, or
 * of the player when the head is detached, pushed out by the right stick. Fire buttons flash it
 * red or blue, and its colour then eases back to white, or to transparent when hidden.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Experimental.Input;

public class CrosshairHandler : MonoBehaviour
{
    public Sprite sprite;
    [HideInInspector] public GameObject crosshair;
    Image renderer;
    public SortingLayer layer;
    public float gamepadExtendAmount;
    Vector2 playerToHeadOffset;
    Player player;

    Camera currentCamera;

    float controllerAimLerpSpeed = 15;

    void Start()
    {
        player = Manager.GetPlayer;

        // The crosshair is built at runtime and placed first among its siblings, so other UI under
        // this parent draws over it.
        crosshair = new GameObject("Crosshair");
        crosshair.AddComponent<Image>();
        crosshair.GetComponent<Image>().sprite = sprite;
        renderer = crosshair.GetComponent<Image>();
        crosshair.transform.position = Vector3.zero;
        crosshair.transform.parent = transform;
        crosshair.transform.SetAsFirstSibling();
        

        currentCamera = Camera.main;
    }

    void Update()
    {
        Color color = Color.white;
        if (Gamepad.current != null)
        {
            if (player.currentHead.Attached == true)
            {
                // Moves a fraction deltaTime*15 of the remaining gap each frame: about a quarter
                // at 60 fps.
                crosshair.transform.position = Vector3.Lerp(crosshair.transform.position, Gamepad.current.rightStick.ReadValue() * gamepadExtendAmount + (Vector2)currentCamera.WorldToScreenPoint(player.currentHead.transform.position), Time.deltaTime * controllerAimLerpSpeed);
            }
            else
            {
                // Uses five times the rate, about 1.25 at 60 fps, which Vector3.Lerp clamps to 1,
                // so the crosshair snaps to the player and is faded out.
                crosshair.transform.position = Vector3.Lerp(crosshair.transform.position, Gamepad.current.rightStick.ReadValue() * gamepadExtendAmount + (Vector2)currentCamera.WorldToScreenPoint(player.transform.position), Time.deltaTime * 5f * controllerAimLerpSpeed);
                color.a = 0;
            }

            if (Gamepad.current.rightStick.ReadValue().magnitude < 0.1f)
            {
                color.a = 0;
            }
        }
        else
        {
            crosshair.transform.position = Input.mousePosition;
        }

        if (Input.GetButtonDown("Fire1"))
        {
            renderer.color = Color.red;
        }
        if (Input.GetButtonDown("Fire2"))
        {
            renderer.color = Color.blue;
        }
        // Fire tints decay toward the target colour at deltaTime*8 per frame, so a red flash fades
        // over a fraction of a second.
        renderer.color = Color.Lerp(renderer.color, color, Time.deltaTime * 8);
        crosshair.transform.Rotate(transform.forward, 1);
    }
}
