/*
 * Runs the pause-time inventory panel and a floating tooltip. Items are added as MenuItem
 * children, and a highlighted item calls UpdateDataPanel every frame; each call sets the tooltip
 * text and target position and renews a 0.3 s hover timer. Update eases the tooltip toward that
 * target and fades it in, and it fades out once the calls stop. Unscaled time keeps this moving
 * whatever the time scale is.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryHandler : MonoBehaviour
{
    public GameObject text;
    public GameObject itemTemplate;

    TextMeshProUGUI textPanel;
    Animator animator;

    Vector3 lerpPos;
    bool isHovering;
    float hoverTime;

    [HideInInspector]
    public bool open = false;

    public void Open()
    {
        SetSelectable(true);
        // Focuses the first selectable so the gamepad can navigate the items.
        GetComponentInChildren<Selectable>().Select();

        animator.Play("Open");

        open = true;
    }

    public void Close()
    {
        SetSelectable(false);
        // Hands focus back to the in-game menu's first control.
        Manager.IngameMenu.SetFocus(0);

        open = false;

        animator.Play("Close");
        isHovering = false;
        hoverTime = 0;
    }

    void SetSelectable(bool value)
    {
        foreach(Selectable s in GetComponentsInChildren<Selectable>())
        {
            s.interactable = value;
        }
    }

    public void UpdateDataPanel(ItemData data, Vector3 position)
    {
        if (open)
        {
            // Uses rich text to put the item name in bold on the first line, with the description
            // below it.
            textPanel.text = "<b>" + data.itemName + "</b>\n" + data.description;
            lerpPos = position;
            isHovering = true;
            // Renewed on each call, so the tooltip stays up only while a highlighted item keeps
            // calling.
            hoverTime = 0.3f;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The tooltip is created once under the first child, and its scale is reset to 1.
        textPanel = Instantiate(text, transform.GetChild(0)).GetComponent<TextMeshProUGUI>();
        textPanel.transform.localScale = new Vector3(1, 1, 1);
        animator = GetComponent<Animator>();
    }

    public void AddItem(ItemData data)
    {
        MenuItem m = Instantiate(itemTemplate, transform.Find("Frame")).GetComponent<MenuItem>();
        m.Init(data, this);
        // Keeps the tooltip last among its siblings, which in uGUI draws it above them.
        textPanel.transform.SetAsLastSibling();
    }


    // Update is called once per frame
    void Update()
    {
        if (isHovering)
        {
            // The factor 10·dt moves the tooltip a fixed share of the remaining distance each
            // frame, giving an ease-out.
            textPanel.transform.position = Vector3.Lerp(textPanel.transform.position, lerpPos, Time.unscaledDeltaTime * 10f);

            textPanel.color = Color.Lerp(textPanel.color, Color.white, Time.unscaledDeltaTime * 10f);
        }
        else
        {
            textPanel.color = Color.Lerp(textPanel.color, Color.clear, Time.unscaledDeltaTime * 15f);
        }

        // Once the timer runs below zero the tooltip stops tracking and fades at the faster 15·dt
        // rate.
        if (hoverTime < 0)
            isHovering = false;

        hoverTime -= Time.unscaledDeltaTime;

        if(open && UnityEngine.Experimental.Input.Gamepad.current != null && UnityEngine.Experimental.Input.Gamepad.current.buttonEast.wasJustPressed)
        {
            Close();
        }
    }
}
