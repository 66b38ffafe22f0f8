/*
 * Switches the renderer between altSprite and the sprite it had at Start. SwapSprite(false)
 * restores that saved sprite, so it needs Start to have run first.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteSwapper : MonoBehaviour
{
    public Sprite altSprite;
    private Sprite currentSprite;
    // Start is called before the first frame update
    void Start()
    {
        currentSprite = GetComponent<SpriteRenderer>().sprite;
    }

    public void SwapSprite(bool useAltSprite) {
        if (useAltSprite) {
            GetComponent<SpriteRenderer>().sprite = altSprite;
        } else {
            GetComponent<SpriteRenderer>().sprite = currentSprite;
        }
    }
}
