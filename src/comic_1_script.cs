/*
 * Steps through one comic panel's lines in step with a DialogueHandler. After the handler reports
 * a line finished, Fire1 advances the count and resumes the dialogue. Once the list is used up,
 * control passes to the comic manager.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class comic_1_script : MonoBehaviour
{
    public List<string> stringList = new List<string>();
    private comic_manager_script manager;

    public Image activeImage;
    private int listIndex;
    private bool textFinished;
    private DialogueHandler dialogue;

    private void Start()
    {
        manager = GetComponentInParent<comic_manager_script>();
        // Counting starts at 1, so with 3 entries two presses advance and the third ends the
        // panel.
        listIndex++;
        dialogue = FindObjectOfType<DialogueHandler>();
        FindObjectOfType<DialogueHandler>().onDialogueFinished += OnFinished;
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

    private void Update()
    {
        if (textFinished)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                print("NEXT DIALOGUE");
                textFinished = false;
                nextText();
                dialogue.ContiueDialogue();
            }
        }
    }

    public void OnFinished()
    {
        print("OnFINISHED");
        textFinished = true;
    }

    public void nextComicPanel()
    {
        // Unsubscribing stops this panel from reacting to later dialogue lines once the next panel
        // takes over.
        dialogue.onDialogueFinished -= OnFinished;
        manager.nextPanel();
        // The panel stays shown while the manager fades it out; only its script stops.
        enabled = false;
    }
}
