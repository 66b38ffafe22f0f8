/*
 * Starts each enabled object's animation after a random 0.3–1.2 s wait by firing the "Go" trigger,
 * then plays it at a random 0.6–1.1 speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationDelayedStart : MonoBehaviour
{
    float delay;
    float speed;
    Animator anim;

    private void OnEnable()
    {
        delay = Random.Range(0.3f, 1.2f);
        speed = Random.Range(0.6f, 1.1f);
        anim = GetComponent<Animator>();
        StartCoroutine(StartDelay());
    }

    IEnumerator StartDelay()
    {
        yield return new WaitForSeconds(delay);

        anim.SetTrigger("Go");
        anim.speed = speed;
    }
}
