/*
 * Gives a selectable UI element a text-style hover effect and a click action. Each frame Update
 * compares the highlight state with the label's current font style. It applies the chosen
 * TextVariant when highlighted and restores Normal when not, so the font style itself is the only
 * record of which look is applied. Pressing the pointer down forwards a message to a configured
 * object.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonTransitionTextChanger : Selectable, IPointerDownHandler
{
    public TextMeshProUGUI textBox;
    public TextVariant textChange;
    public GameObject targetObject;
    public string functionName;

    //Stock BaseEventData, Required when Using IsHighlighted to retrieve the highlighted state. 
    BaseEventData m_BaseEvent;

    /// <summary>
    /// Switches only when style and highlight disagree, so the style is assigned once per change
    /// instead of every frame.
    /// </summary>
    private void Update()
    {

        //Check that there is currently no highlight.
        if (textBox.fontStyle == FontStyles.Normal && IsHighlighted(m_BaseEvent))
        {
            ChangeText();
        }
        //Or check if there is a highlight, but it's turned off.
        else if (textBox.fontStyle != FontStyles.Normal && !IsHighlighted(m_BaseEvent))
        {
            ResetText();
        }
    }

    /// <summary>
    /// Uses SendMessage to call the method named functionName on targetObject; the base Selectable
    /// pointer-down handling is not called here.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        targetObject.SendMessage(functionName);
    }

    void ChangeText()
    {
        switch (textChange)
        {
            case TextVariant.Bold:
                textBox.fontStyle = FontStyles.Bold;
                break;
            case TextVariant.Italic:
                textBox.fontStyle = FontStyles.Italic;
                break;
            case TextVariant.Underline:
                textBox.fontStyle = FontStyles.Underline;
                break;
            case TextVariant.Strikethrough:
                textBox.fontStyle = FontStyles.Strikethrough;
                break;
            case TextVariant.Lowercase:
                textBox.fontStyle = FontStyles.LowerCase;
                break;
            case TextVariant.Uppercase:
                textBox.fontStyle = FontStyles.UpperCase;
                break;
            case TextVariant.Smallcaps:
                textBox.fontStyle = FontStyles.SmallCaps;
                break;
        }
    }

    void ResetText()
    {
        textBox.fontStyle = FontStyles.Normal;
    }
}
