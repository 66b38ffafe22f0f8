/*
 * Animates a menu button only while the pointer is over it. On exit the animation stops and the
 * button is reset to a random resting sprite at normal scale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuButtonHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Animator animator;
    public Sprite[] originalSprite;

    Selectable selectable;
    void Start()
    {
        selectable = GetComponent<Selectable>();
        animator.enabled = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        animator.enabled = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        animator.enabled = false;
        // Random.Range with ints excludes the upper bound, so any index is valid, but the array
        // needs at least one sprite.
        animator.GetComponent<Image>().sprite = originalSprite[Random.Range(0, originalSprite.Length)];
        animator.transform.localScale = Vector3.one;
    }

}
