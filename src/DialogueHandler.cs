using System.Collections;
using System.Globalization;
using TMPro;
using UnityEngine;

/// <summary>
/// Plays a DialogueAsset line by line: after the line's delay its content is typed into text,
/// reading the markup that DialogueAsset lists (# bold on/off, + italics on/off, *NUMBER text
/// speed for the rest of the line, / popup). A fully shown line raises onDialogueFinished, or goes
/// on by itself with skipConfirmation; ContiueDialogue types the next one.
/// </summary>
public class DialogueHandler : MonoBehaviour
{
    public delegate void OnDialogueFinished();
    public OnDialogueFinished onDialogueFinished;

    public DialogueAsset dialogue;
    public TextMeshProUGUI text;
    [Tooltip("Characters typed per second at text speed 1")]
    public float charactersPerSecond = 25;
    [Tooltip("Scale the text pops to on a popup mark")]
    public float popupScale = 1.3f;

    private int lineIndex;
    private bool typing;
    private bool dialogueEnded;
    private Vector3 textScale;

    void Start()
    {
        textScale = text.transform.localScale;
        StartCoroutine(LineRoutine(dialogue.containers[lineIndex]));
    }

    void Update()
    {
        // A popup eases back to normal size.
        text.transform.localScale = Vector3.Lerp(text.transform.localScale, textScale, Time.unscaledDeltaTime * 10);
    }

    /// <summary>
    /// Types the next line; ignored while a line is still being typed or once the dialogue ended.
    /// </summary>
    public void ContiueDialogue()
    {
        if (!typing && !dialogueEnded)
        {
            lineIndex++;
            StartCoroutine(LineRoutine(dialogue.containers[lineIndex]));
        }
    }

    IEnumerator LineRoutine(DialogueContainer line)
    {
        typing = true;
        text.text = string.Empty;
        yield return new WaitForSecondsRealtime(line.delay);

        if (!line.playTriggerAtEndInstead)
        {
            ActivateTriggers(line);
        }

        string displayedText = string.Empty;
        bool bold = false;
        bool italics = false;
        float textSpeed = 1;
        string content = line.content;
        int i = 0;
        while (i < content.Length)
        {
            switch (GetTextType(content[i]))
            {
                case Enums.Text_Type.Bold:
                    bold = !bold;
                    displayedText += bold ? "<b>" : "</b>";
                    i++;
                    break;
                case Enums.Text_Type.Italics:
                    italics = !italics;
                    displayedText += italics ? "<i>" : "</i>";
                    i++;
                    break;
                case Enums.Text_Type.Increase_Next:
                    // The number runs up to the first character that is neither a digit nor a point.
                    int start = ++i;
                    while (i < content.Length && (char.IsDigit(content[i]) || content[i] == '.'))
                    {
                        i++;
                    }
                    textSpeed = float.Parse(content.Substring(start, i - start), CultureInfo.InvariantCulture);
                    break;
                case Enums.Text_Type.Popup:
                    text.transform.localScale = textScale * popupScale;
                    i++;
                    break;
                default:
                    displayedText += content[i];
                    // Open styles are closed after the typed part so the shown text stays well formed.
                    text.text = displayedText + (italics ? "</i>" : "") + (bold ? "</b>" : "");
                    if (content[i] != ' ')
                    {
                        yield return new WaitForSecondsRealtime(1 / (charactersPerSecond * textSpeed));
                    }
                    i++;
                    break;
            }
        }
        text.text = displayedText + (italics ? "</i>" : "") + (bold ? "</b>" : "");

        if (line.playTriggerAtEndInstead)
        {
            ActivateTriggers(line);
        }

        typing = false;
        if (line.endDialogue || lineIndex >= dialogue.containers.Length - 1)
        {
            dialogueEnded = true;
        }

        if (line.skipConfirmation && !dialogueEnded)
        {
            ContiueDialogue();
        }
        else if (onDialogueFinished != null)
        {
            onDialogueFinished();
        }
    }

    private Enums.Text_Type GetTextType(char c)
    {
        switch (c)
        {
            case '#':
                return Enums.Text_Type.Bold;
            case '+':
                return Enums.Text_Type.Italics;
            case '*':
                return Enums.Text_Type.Increase_Next;
            case '/':
                return Enums.Text_Type.Popup;
            default:
                return Enums.Text_Type.Normal;
        }
    }

    private void ActivateTriggers(DialogueContainer line)
    {
        if (line.triggers != null)
        {
            for (int i = 0; i < line.triggers.Length; i++)
            {
                line.triggers[i].SetActive(true);
            }
        }
    }
}
