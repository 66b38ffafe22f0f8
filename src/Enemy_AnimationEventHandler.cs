/*
 * Forwards AnimationFinished calls and their index to any handlers attached to
 * onAnimationFinished, and does nothing when none are attached.
 */
using UnityEngine;

public class Enemy_AnimationEventHandler : MonoBehaviour
{
    public OnAnimationFinished onAnimationFinished;

    void AnimationFinished(int index)
    {
        if (onAnimationFinished != null)
        {
            onAnimationFinished.Invoke(index);
        }
    }
}
