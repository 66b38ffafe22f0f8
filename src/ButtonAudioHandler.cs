/*
 * Turns UI pointer enter and click events into throttled hover and click calls that share one
 * timestamp.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAudioHandler : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
    private float hoverPlayTime;

    private void PlayHoverSound()
    {
        if (Time.time - hoverPlayTime > 0.5f) hoverPlayTime = Time.time;
    }

    private void PlayClickSound()
    {
        // Shares hoverPlayTime with hover: a click 0.2 s after a hover passes the 0.1 s gap and
        // resets the stamp.
        if (Time.time - hoverPlayTime > 0.1f) hoverPlayTime = Time.time;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        PlayClickSound();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        PlayHoverSound();
    }
}
