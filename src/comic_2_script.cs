/*
 * Runs a comic panel that types its first line letter by letter and slides and fades a shadow
 * image when the dialogue advances. Pacing comes from a DialogueHandler: its finish event arms
 * Fire1, which advances the line count and resumes the dialogue. When the list runs out, the comic
 * manager takes over.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class comic_2_script : MonoBehaviour
{
    public List<string> stringList = new List<string>();
    private TextMeshProUGUI m_Text;
    private comic_manager_script manager;

    public Image activeImage;
    public Image shadow;
    public float lerpTime;

    private int listIndex;
    private bool shadowMove;
    private float timeLerped;
    private Vector3 destinationShadow;
    private float rate;
    private float i;
    private bool textFinished;
    private DialogueHandler dialogue;

    private void Start()
    {
        // rate makes i reach 1 after lerpTime seconds; a lerpTime of 0 yields an infinite rate, so
        // the move ends on its first update without moving.
        rate = 1f / lerpTime;
        manager = GetComponentInParent<comic_manager_script>();
        m_Text = GetComponentInChildren<TextMeshProUGUI>();

        // The shadow's target is 150 units left of where it starts, with z set to 0.
        destinationShadow = new Vector3(shadow.transform.position.x - 150, shadow.transform.position.y, 0);
        StartCoroutine(PrintText(stringList[0]));
        listIndex++;
        dialogue = FindObjectOfType<DialogueHandler>();
        FindObjectOfType<DialogueHandler>().onDialogueFinished += OnFinished;
    }

    private void Update()
    {
        if (shadowMove)
        {
            ShadowUpdate();
        }

        if (textFinished)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                textFinished = false;
                NextText();
                dialogue.ContiueDialogue();
            }
        }
    }

    public void OnFinished()
    {
        textFinished = true;
    }

    public void NextText()
    {
        if (stringList.Count > listIndex)
        {
            listIndex++;
            // i is never reset, so only the first move animates; later ones stop on their first
            // update because i is already above 1.
            shadowMove = true;
        }
        else
        {
            nextComicPanel();
        }
    }

    /// <summary>
    /// A '#' adds a 0.08 s pause and is dropped, with offset counting dropped characters; '/'
    /// becomes a newline; any other character is shown, followed by a 0.04 s wait unless it is a
    /// space. For Hi#/yo the output is Hi, newline, yo: five characters, equal to length 6 minus
    /// offset 1, which ends the loop. Waits use real time, ignoring Time.timeScale.
    /// </summary>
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
    }

    public void nextComicPanel()
    {
        dialogue.onDialogueFinished -= OnFinished;
        manager.nextPanel();
        // The panel stays shown while the manager fades it out; only its script stops.
        enabled = false;
    }

    public void ShadowUpdate()
    {
        i += Time.deltaTime * rate;
        if (i > 1)
        {
            shadowMove = false;
            return;
        }

        // Both lerps use the growing i, so the shadow closes in on its target while its alpha
        // drops as 1 - i.
        shadow.transform.position = Vector3.Lerp(shadow.transform.position, destinationShadow, i);
        shadow.color = Color.Lerp(new Color(shadow.color.r, shadow.color.g, shadow.color.b, 1), new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0), i);
    }
}
