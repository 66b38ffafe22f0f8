/*
 * Makes one side of a die a selectable button for choosing a power. When highlighted by pointer or
 * navigation, it lazily creates a label and icon showing the effect currently on that side of the
 * player's head, then fades and slides them in; otherwise it fades them out. Clicking, or pressing
 * the gamepad south button while highlighted, reports sideNumber to the parent AssignDicePower
 * through Close.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_DicePowerSelector : Selectable, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public int sideNumber;

    bool cursorEntered;

    AssignDicePower parent;
    public GameObject activeTextTemplate;

    UnityEngine.UI.Image activeImage;
    TextMeshProUGUI currentActiveText;

    Selectable selectable;

    BaseEventData m_BaseEvent;

    bool effectEmpty = false;
    public bool clickable = true;

    protected override void Start()
    {
        // Turns off Selectable's built-in colour and sprite transitions so that only this script's
        // effects show.
        transition = Transition.None;
        base.Start();
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        // Picks the side, provided it is clickable, before the base handler runs.
        if (clickable)
            Exit();
        base.OnPointerDown(eventData);
    }

    private void Exit()
    {
        // parent is assigned in Update, so this needs at least one Update to have run.
        parent.Close(true, sideNumber);
    }

    private void Show()
    {
        // Unity's bool conversion treats a missing or destroyed text as false, so the label is
        // created on the first highlight and only refreshed after that.
        if (currentActiveText == false)
        {
            SpawnTextAndImage();
        }
        else
        {
            UpdateTextAndImage();
        }

        cursorEntered = true;
    }

    public void UpdateTextAndImage()
    {
        if (currentActiveText)
        {
            // A null entry means the side has no effect and is shown as "Empty".
            if(Manager.GetPlayer.currentHead.dieEffects[sideNumber] != null)
            {
                effectEmpty = false;
                currentActiveText.text = Manager.GetPlayer.currentHead.dieEffects[sideNumber].DisplayName;
                activeImage.sprite = Manager.GetPlayer.currentHead.dieEffects[sideNumber].icon;
            }
            else
            {
                // The icon is made transparent, and effectEmpty stops Update from copying the text
                // alpha onto it.
                activeImage.color = new Color(0, 0, 0, 0);
                effectEmpty = true;
                currentActiveText.text = "Empty";

            }
        }
    }

    private void SpawnTextAndImage()
    {
        // The label is created as a child of this button.
        currentActiveText = Instantiate(activeTextTemplate, transform.position + Vector3.down * 75, activeTextTemplate.transform.rotation, transform).GetComponent<TextMeshProUGUI>();

        // The icon is a new GameObject with an Image component, placed under this button.
        activeImage = new GameObject().AddComponent<UnityEngine.UI.Image>();
        activeImage.transform.parent = transform;
        activeImage.transform.position = transform.position;

        UpdateTextAndImage();
        // Overrides the spawn position, so the label slides out from the button's centre.
        currentActiveText.transform.localPosition = Vector3.zero;
    }

    private void Hide()
    {
        // Only clears the flag, so Update fades the label and icon out rather than removing them.
        cursorEntered = false;
    }

    private void Update()
    {
        if (IsHighlighted(m_BaseEvent) == true)
        {
            // The south button selects the highlighted side when clickable, which is the gamepad
            // counterpart to a pointer click.
            if (clickable && UnityEngine.Experimental.Input.Gamepad.current != null && UnityEngine.Experimental.Input.Gamepad.current.buttonSouth.wasJustPressed)
            {
                Exit();
            }
            Show();
        }
        else
        {

            Hide();
        }
        parent = GetComponentInParent<AssignDicePower>();

        if(currentActiveText != null)
        {
            if (cursorEntered)
            {
                Color c = currentActiveText.color;
                // Alpha closes a 10·dt share of the gap each frame using unscaled time, so it also
                // animates while the time scale is 0.
                c.a = Mathf.Lerp(c.a, 1, Time.unscaledDeltaTime * 10);
                currentActiveText.color = c;
                if (!effectEmpty)
                    activeImage.color = c;

                currentActiveText.transform.localPosition = Vector3.Lerp(currentActiveText.transform.localPosition,
                                               Vector3.down * 100, Time.unscaledDeltaTime * 3);
                // The icon always sits 100 units below the label.
                activeImage.transform.localPosition = currentActiveText.transform.localPosition + Vector3.down * 100;
            }
            else
            {
                Color c = currentActiveText.color;
                c.a = Mathf.Lerp(c.a, 0, Time.unscaledDeltaTime * 10);
                currentActiveText.color = c;
                if (!effectEmpty)
                    activeImage.color = c;

                // When not highlighted, the label drifts back to 75 units below the button while
                // it fades.
                currentActiveText.transform.localPosition = Vector3.Lerp(currentActiveText.transform.localPosition, 
                                               Vector3.down * 75, Time.unscaledDeltaTime * 3);
                activeImage.transform.localPosition = currentActiveText.transform.localPosition + Vector3.down * 100; 
            }
        }
    }
}
