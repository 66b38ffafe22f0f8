/*
 * Plays the configured FMOD event as a one-shot at the world origin; PlayRandomClip just forwards
 * to PlayClip.
 */
using FMODUnity;
using UnityEngine;

public class AudioClipPlayer : MonoBehaviour
{
    [EventRef] public string fmodEvent;
    private StudioEventEmitter audioSource;

    
    public void PlayRandomClip()
    {
        PlayClip();
    }

    public void PlayClip()
    {
        RuntimeManager.PlayOneShot(fmodEvent, Vector3.zero);
    }
}
