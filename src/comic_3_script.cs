/*
 * Drives a comic panel's dialogue. When the DialogueHandler reports a line finished, Fire1
 * advances the line count and resumes the dialogue. Once the list is exhausted, the comic manager
 * moves to the next panel. The panel also offers a pulsing scale effect for an anger image.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class comic_3_script : MonoBehaviour
{
    public List<string> stringList = new List<string>();
    private TextMeshProUGUI m_Text;
    private comic_manager_script manager;

    public Image activeImage;
    public Image anger;

    private int listIndex;
    private bool textFinished;
    private DialogueHandler dialogue;

    private void Start()
    {
        manager = GetComponentInParent<comic_manager_script>();
        // Counting starts at 1, so a list of N entries allows N-1 advances before the panel ends.
        listIndex++;
        dialogue = FindObjectOfType<DialogueHandler>();
        // This is the same handler stored above; the subscription is removed in nextComicPanel.
        FindObjectOfType<DialogueHandler>().onDialogueFinished += OnFinished;
    }

    private void Update()
    {
        if (textFinished)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                // The flag is cleared before advancing so one press acts once, until the handler
                // fires its finish event again.
                textFinished = false;
                nextText();
                dialogue.ContiueDialogue();
            }
        }
    }

    public void OnFinished()
    {
        textFinished = true;
    }

    public void nextText()
    {
        if (stringList.Count > listIndex)
        {
            listIndex++;
        }
        else
        {
            nextComicPanel();
        }
    }

    IEnumerator PrintText(string content)
    {
        string displayedText = string.Empty;
        int offset = 0;
        while (displayedText.Length != content.Length - offset)
        {
            if (content[displayedText.Length + offset] == '#')
            {
                yield return new WaitForSecondsRealtime(0.08f);
                offset++;
            }
            else
            {
                if (content[displayedText.Length + offset] == '/')
                {
                    displayedText += '\n';
                }
                else
                {
                    displayedText += content[displayedText.Length + offset];
                }

                m_Text.text = displayedText;

                if (content[displayedText.Length + offset - 1] != ' ')
                {
                    yield return new WaitForSecondsRealtime(0.04f);
                }
            }
        }
        textFinished = true;
    }

    public void nextComicPanel()
    {
        dialogue.onDialogueFinished -= OnFinished;
        manager.nextPanel();
        // The panel stays shown while the manager fades it out; only its script stops.
        enabled = false;
    }

    /// <summary>
    /// Each call sets x scale from Mathf.PingPong(Time.time + 1, 1), which rises from 0 to 1 and
    /// back over two seconds, so calling it every frame makes the image pulse.
    /// </summary>
    public void angerPong()
    {
        anger.transform.localScale = new Vector3(Mathf.PingPong(Time.time + 1, 1), anger.transform.localScale.x, anger.transform.localScale.x * 1.2f);
        anger.transform.localScale = new Vector3(Mathf.PingPong(Time.time + 1, 1), anger.transform.localScale.y, anger.transform.localScale.y * 1.2f);
    }
}
