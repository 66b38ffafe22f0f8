/*
 * Loads an AudioClip by path from a Resources folder, or null if absent.
 */
using UnityEngine;

public class Audio : MonoBehaviour
{
    public static AudioClip GetClip(string path)
    {
        return Resources.Load<AudioClip>(path);
    }
}
