/*
 * Fires the Animator's Open trigger the first time the player enters; the opened flag ignores
 * later entries.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class TutorialDoorOpen : MonoBehaviour
{
    public Sprite altSprite;

    bool opened;
    void OnTriggerEnter(Collider collision)
    {
        if (!opened && collision.CompareTag("Player"))
        {
            GetComponent<Animator>().SetTrigger("Open");
            opened = true;
        }
    }
}
