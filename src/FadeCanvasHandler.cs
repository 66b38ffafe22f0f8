/*
 * Plays named states on three animators for screen fades, a community prompt and a restart prompt,
 * and sets the first TextMeshPro label found under this object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Input;

public class FadeCanvasHandler : MonoBehaviour
{
    public Animator animator;
    public Animator restartAnimator;
    public Animator discordAnimator;

    public void FadeOut()
    {
        animator.Play("FadeOut");
    }

    public void FadeIn()
    {
        animator.Play("FadeIn");
    }

    public void EnabledText(bool enabled)
    {
        GetComponentInChildren<TextMeshProUGUI>().enabled = enabled;
    }

    public void SetText(string text, float fontSize)
    {
        GetComponentInChildren<TextMeshProUGUI>().text = text;
        GetComponentInChildren<TextMeshProUGUI>().fontSize = fontSize;
    }

    public void ShowDiscord()
    {
        discordAnimator.Play("Open");
    }

    public void ShowPrompt()
    {
        ShowDiscord();

       // With a gamepad, focus goes to the second Selectable under the restart animator, so at
       // least two must exist; otherwise the cursor is shown for mouse use.
       var buttons = restartAnimator.GetComponentsInChildren<UnityEngine.UI.Selectable>();
        if (Gamepad.current != null)
        {
            buttons[1].Select();
        }
        else
        {
            Cursor.visible = true;
        }
        restartAnimator.Play("Open");
    }
}
