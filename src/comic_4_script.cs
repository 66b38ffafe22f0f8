/*
 * Runs a comic panel where advancing the dialogue fades in a skull and plays a zoom-to-black
 * before handing over to the comic manager. Fire1 works only after the DialogueHandler reports a
 * line finished; it then advances the count and resumes the dialogue. Here the panel ends only
 * through the FadeOut coroutine, not when the list runs out.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class comic_4_script : MonoBehaviour
{
    public List<string> stringList = new List<string>();
    private TextMeshProUGUI m_Text;
    private comic_manager_script manager;

    public Image activeImage;
    public Image skull;
    public Image fadeOut;
    public Image frame;

    public float lerpTime;
    private int listIndex;
    private bool skullFade;
    private float timeLerped;
    private float startLerpTime;
    private bool textFinished;
    private DialogueHandler dialogue;

    private void Start()
    {
        manager = GetComponentInParent<comic_manager_script>();
        // The skull starts fully transparent so skullFading can raise its alpha from 0.
        skull.color = new Color(skull.color.r, skull.color.g, skull.color.b, 0);
        listIndex++;
        dialogue = FindObjectOfType<DialogueHandler>();
        FindObjectOfType<DialogueHandler>().onDialogueFinished += OnFinished;
    }

    private void Update()
    {
        if (skullFade == true)
        {
            skullFading();
        }

        if (textFinished)
        {
            if (Input.GetButtonDown("Fire1"))
            {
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

    /// <summary>
    /// With 2 entries, the first advance (1 to 2) starts the zoom and the skull fade; later presses
    /// do nothing, and a list of 1 never ends the panel this way.
    /// </summary>
    public void nextText()
    {
        if (stringList.Count > listIndex)
        {
            StartCoroutine(FadeOut());
            listIndex++;
            skullFade = true;
            startLerpTime = Time.time;
        }
    }

    private IEnumerator FadeOut()
    {
        // This is a scaled one-second wait, so a timeScale of 0 holds the zoom back.
        yield return new WaitForSeconds(1);

        float elapsedTime = 0.0f;
        float time = 2f;
        Vector3 scale = transform.localScale;
        // Each pass advances elapsedTime twice, with a frame yield after each step. The frame
        // reaches clear by 0.5 s because its t is elapsed/0.5. Scale grows from its start toward
        // 2.4 over 2 s. fadeOut's t is elapsed - 1, clamped to 0 for the first second, so at 1.5 s
        // it is half black.
        while (elapsedTime < time)
        {
            frame.color = Color.Lerp(frame.color, Color.clear, elapsedTime / (time / 4));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();

            transform.localScale = Vector3.Lerp(scale, Vector3.one * 2.4f, elapsedTime / time);
            fadeOut.color = Color.Lerp(Color.clear, Color.black, ((elapsedTime - (time / 2)) * 2) / time);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        nextComicPanel();
    }

    private IEnumerator PrintText(string content)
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

    public void skullFading()
    {
        // lerpTime acts as a rate: 0.5 brings alpha to 1 after 2 s, where Color.Lerp clamps and
        // holds it.
        timeLerped = (Time.time - startLerpTime) * lerpTime;
        skull.color = Color.Lerp(new Color(skull.color.r, skull.color.g, skull.color.b, 0), new Color(skull.color.r, skull.color.g, skull.color.b, 1), timeLerped);
    }
}
