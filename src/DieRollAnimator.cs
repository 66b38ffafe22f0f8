/*
 * Plays a die roll on a sprite, animating the spin and looping an FMOD sound for a set time, then
 * shows the chosen face and reports it through onFinishRoll. Init must run before any roll, since
 * it caches the renderer, animator and emitter that every other method uses. A random roll never
 * repeats the previous result, while a forced outcome bypasses that rule. FinishRollRoutine is a
 * separate coroutine that floats the rolled face's effect icon toward the player and fades it out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class DieRollAnimator : MonoBehaviour
{
    public Sprite[] sprites;
    private SpriteRenderer renderer;
    public FinishRoll onFinishRoll;

    private Animator animator;
    private int currentSide;
    public delegate void FinishRoll(int result);
    
    private int lastResult;

    [HeaderAttribute("Audio")] [EventRef]
    public string spinEvent;
    private StudioEventEmitter audioSource;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Init()
    {
        renderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        audioSource = GetComponent<StudioEventEmitter>();
        // Starting at 0 means the first random roll after Init is drawn from sides 1 and up.
        lastResult = 0;
    }
    
    public void RollDie(float time, int specificOutcome)
    {
        StartCoroutine(DieRoutine(time, specificOutcome));
    }

    public void SpinDie()
    {
        animator.enabled = true;
        animator.Play("Roll");
    }
    
    public void StopSpinDie()
    {
        animator.enabled = false;
        // Shows the face from the last finished roll, because disabling the animator leaves its
        // last animated frame on screen.
        renderer.sprite = sprites[currentSide];
    }
    
    IEnumerator DieRoutine(float time, int specificOutcome)
    {
        float currentTime = 0f;

        int result = UnityEngine.Random.Range(0, sprites.Length);
        // Redraws until the face differs from the last result, so two random rolls in a row never
        // land on the same face.
        while (result == lastResult)
        {
            result = UnityEngine.Random.Range(0, sprites.Length);
        }
        lastResult = result;
        animator.enabled = true;
        animator.Play("Roll");
        audioSource.Event = spinEvent;
        audioSource.Play();

        while (currentTime < time)
        {
            currentTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
            
        }
        
        audioSource.Stop();

        animator.enabled = false;
        // A negative specificOutcome keeps the random face; any other value replaces it and also
        // becomes the face the next random roll must avoid.
        if (specificOutcome < 0)
        {
            renderer.sprite = sprites[result];
        }
        else
        {
            result = specificOutcome;
            lastResult = result;
            renderer.sprite = sprites[result];
        }

        currentSide = result;
        // Invoked without a null check, so a handler must be subscribed before the roll time runs
        // out.
        onFinishRoll(result);
    }

    public IEnumerator FinishRollRoutine(int val, EffectGroup[] dieEffects)
    {
        if (dieEffects[val] && dieEffects[val].icon)
        {
            SpriteRenderer icon = new GameObject("EffectPopup", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            icon.sortingLayerID = SortingLayer.NameToID("Particles");
            icon.sprite = Manager.GetPlayer.currentHead.dieEffects[val].icon;
            icon.transform.position = transform.position;
            icon.transform.rotation = Quaternion.Euler(-45, 0, 0);

            icon.color = new Color(1, 1, 1, 0);
            Color col = icon.color;
            float time = 0.5f;
            float currentTime = 0f;
            while (currentTime < time)
            {
                // Each frame moves alpha from its current value toward 1 by currentTime/time, so
                // at 0.25 s of 0.5 s it closes half of the remaining gap, which eases the icon in.
                col.a = Mathf.Lerp(col.a, 1, currentTime / time);
                icon.color = col;
                icon.transform.position = Vector3.Lerp(icon.transform.position,
                    Manager.GetPlayer.transform.position + Vector3.up, currentTime/time);
                yield return new WaitForEndOfFrame();
                currentTime += Time.deltaTime;
            }

            currentTime = 0f;
            time = 0.2f;
            while (currentTime < time)
            {
                col.a = Mathf.Lerp(col.a, 0, currentTime / time);
                icon.color = col;
                // The icon is pinned one unit above the player while it fades out over 0.2 s, then
                // destroyed.
                icon.transform.position = Manager.GetPlayer.transform.position + Vector3.up;
                yield return new WaitForEndOfFrame();
                currentTime += Time.deltaTime;
            }
            
            Destroy(icon.gameObject);
        }
    }
    
}
