/*
 * Shows an item popup by putting a sprite on the direct child named "Item" and text on the first
 * child text label, then playing "Item Up", waiting the given seconds and playing "Item Down".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ItemPopupUI : MonoBehaviour
{
    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void SetSpriteAndText(Sprite sprite, string text)
    {
        transform.Find("Item").GetComponent<Image>().sprite = sprite;
        GetComponentInChildren<TextMeshProUGUI>().text = text;
    }

    /// <summary>
    /// Uses the animator cached in Start, so call this only after Start has run.
    /// </summary>
    public void PlayPopup(float time)
    {
        StartCoroutine(PopupRoutine(time));
    }

    private IEnumerator PopupRoutine(float time)
    {
        animator.Play("Item Up");
        yield return new WaitForSeconds(time);
        animator.Play("Item Down");
    }
}
