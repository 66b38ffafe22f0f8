/*
 * Sequences the comic: fades the screen in from black, shows panels one at a time and, after the
 * last, loads the Menu scene. Panel scripts call nextPanel, which fades the current panel's images
 * and activates the next. Escape skips at any time by fading to black and loading Menu, and
 * canSkip keeps that from starting twice.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class comic_manager_script : MonoBehaviour
{
    public List<GameObject> comicPanels = new List<GameObject>();
    public Image FadePanel;
    private int comicIndex;
    public bool panelFinished;
    bool canSkip = true;

    private void Start()
    {
        StartCoroutine(FadeIn());
        comicPanels[comicIndex].SetActive(true);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && canSkip)
        {
            Skip();
        }
    }

    public void nextPanel()
    {
        if (comicIndex < comicPanels.Count)
        {
            // StartCoroutine runs FadeOutPanel up to its first yield right away, so it captures
            // the current panel before the index moves on.
            StartCoroutine(FadeOutPanel());
            comicIndex++;
            if (comicIndex < comicPanels.Count)
            {
                comicPanels[comicIndex].SetActive(true);
            }
            else
            {
                // The scene loads at once, so the last panel's fade is cut short by the scene
                // change.
                SceneManager.LoadScene("Menu");
            }
        }
    }

    public IEnumerator FadeIn()
    {
        FadePanel.color = Color.black;
        Color c2 = FadePanel.color;
        float time = 0.0f;
        float maxTime = 2f;
        while (time < maxTime)
        {
            // Lerps from the current alpha rather than a fixed start, so the fade speeds up as
            // time grows; the assignment after the loop forces an exact 0.
            c2.a = Mathf.Lerp(c2.a, 0, time / maxTime);
            FadePanel.color = c2;
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        c2.a = 0;
        FadePanel.color = c2;
    }

    public IEnumerator FadeOut()
    {
        FadePanel.color = Color.clear;
        Color c2 = FadePanel.color;
        float time = 0.0f;
        float maxTime = 2f;
        while (time < maxTime)
        {
            c2.a = Mathf.Lerp(c2.a, 1, time / maxTime);
            FadePanel.color = c2;
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        c2.a = 1;
        FadePanel.color = c2;
        SceneManager.LoadScene("Menu");
    }

    public IEnumerator FadeOutPanel()
    {
        Image[] images = comicPanels[comicIndex].GetComponentsInChildren<Image>();
        // Each panel needs a TextMeshPro child or this line throws; images stop taking raycasts so
        // faded panels no longer block input.
        comicPanels[comicIndex].GetComponentInChildren<TextMeshProUGUI>().enabled = false;

        float time = 0.0f;
        float maxTime = 1f;

        foreach (Image i in images)
        {
            i.raycastTarget = false;
        }

        while (time < maxTime)
        {
            foreach (Image i in images)
            {
                i.color = Color.Lerp(i.color, Color.clear, time / maxTime);
            }
            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    public void Skip()
    {
        canSkip = false;
        StartCoroutine(FadeOut());
    }
}
