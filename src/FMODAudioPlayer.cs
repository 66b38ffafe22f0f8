/*
 * Plays an FMOD event, named by a path under event:/, attached to this object.
 */
using FMODUnity;
using UnityEngine;

public class FMODAudioPlayer : MonoBehaviour
{
    private string[] eventNames;

    private void PlayRandomClipPrivate(string name)
    {
        RuntimeManager.PlayOneShotAttached("event:/" + name, gameObject);
    }
}
