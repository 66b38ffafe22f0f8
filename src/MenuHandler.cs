/*
 * Runs the main menu. Start fades in from black, play and exit blur and then blacken the screen
 * over 2 s before loading a scene or quitting, and the options panel is toggled through its
 * Animator. All fades use unscaled time and advance once per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuHandler : MonoBehaviour
{
    public Image blurOverlay;
    public Image blackOverlay;
    public Animator optionsAnimator;
    bool optionsOpen;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(FadeIn());
    }

    // Update is called once per frame
    void Update()
    {
        // The gamepad east button closes options and focuses the first button.
        if(optionsOpen && UnityEngine.Experimental.Input.Gamepad.current != null && UnityEngine.Experimental.Input.Gamepad.current.buttonEast.wasJustPressed)
        {
            CloseOptions();
            GetComponentsInChildren<Button>()[0].Select();
        }
    }

    public void ToggleOptionsMenu()
    {
        if (optionsOpen)
            CloseOptions();
        else
            OpenOptions();
    }

    public void OpenOptions()
    {
        SetInteractable(optionsAnimator.gameObject, true);
        optionsAnimator.GetComponentsInChildren<Selectable>()[0].Select();
        optionsOpen = true;
        optionsAnimator.Play("Open");
    }

    public void CloseOptions()
    {
        SetInteractable(optionsAnimator.gameObject, false);
        optionsOpen = false;
        optionsAnimator.Play("Close");
    }

    public void PlayGame(string sceneName)
    {
        // Resets the kill count, which the in-game menus read back, before a new run.
        PlayerPrefs.SetInt("Kills", 0);
        PlayerPrefs.Save();
        StartCoroutine(FadeOut(sceneName));
    }

    IEnumerator FadeOut(string sceneName)
    {
        Color c = blurOverlay.color;
        Color c2 = blackOverlay.color;
        float time = 0;
        float maxTime = 2;

        while(time < maxTime)
        {
            // Mathf.Lerp is applied to the current alpha with t = time/2, so each frame moves a
            // growing share of the remaining gap and the alpha nears 1 as time approaches 2 s.
            c.a = Mathf.Lerp(c.a, 1, time / maxTime);
            blurOverlay.color = c;

            // Lerp clamps t to 0–1, and t = (time − 1)/2 is negative for the first second, so the
            // black fade starts after 1 s; at 1.5 s t is 0.25.
            c2.a = Mathf.Lerp(c2.a, 1, (time - maxTime / 2) / maxTime);
            blackOverlay.color = c2;
            time += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        SceneManager.LoadScene(sceneName);
    }

    IEnumerator FadeIn()
    {
        // Starts fully black.
        blackOverlay.color = Color.black;
        Color c2 = blackOverlay.color;
        float time = 0;
        float maxTime = 2;

        while (time < maxTime)
        {
            c2.a = Mathf.Lerp(c2.a, 0, time / maxTime);
            blackOverlay.color = c2;
            time += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        // The alpha is forced to exactly 0 because the per-frame lerp only approaches it.
        c2.a = 0;
        blackOverlay.color = c2;

        // Only gamepad users get a preselected button.
        if(UnityEngine.Experimental.Input.Gamepad.current != null)
        {
            SetFocus(0);
        }
    }

    public void ToggleSound(GameObject toggle)
    {
        // Flips "Audio" between 1 and 0; if the key is absent it writes 0, so the first toggle
        // always stores 0.
        if (PlayerPrefs.HasKey("Audio"))
        {
            if (PlayerPrefs.GetInt("Audio") == 0)
            {
                PlayerPrefs.SetInt("Audio", 1);
            }
            else
            {
                PlayerPrefs.SetInt("Audio", 0);
            }
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.SetInt("Audio", 0);
            PlayerPrefs.Save();
        }
    }

    IEnumerator FadeOutAndExit()
    {
        Color c = blurOverlay.color;
        Color c2 = blackOverlay.color;
        float time = 0;
        float maxTime = 2f;

        while (time < maxTime)
        {
            c.a = Mathf.Lerp(c.a, 1, time / maxTime);
            blurOverlay.color = c;

            c2.a = Mathf.Lerp(c2.a, 1, (time - maxTime / 2) / maxTime);
            blackOverlay.color = c2;
            time += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        Application.Quit();
    }

    public void Exit()
    {
        StartCoroutine(FadeOutAndExit());
    }

    /// <summary>
    /// Toggles only Slider and Button components under g.
    /// </summary>
    void SetInteractable(GameObject g, bool value)
    {
        foreach (Slider s in g.GetComponentsInChildren<Slider>())
        {
            s.interactable = value;
        }

        foreach (Button b in g.GetComponentsInChildren<Button>())
        {
            b.interactable = value;
        }
    }

    public void SetFocus(int index)
    {
        Selectable[] selectables = GetComponentsInChildren<Selectable>();

        // Indices past the end are ignored.
        if (selectables.Length > index)
        {
            print("Selected");
            print(selectables[index].name);
            selectables[index].Select();
        }
    }
}
