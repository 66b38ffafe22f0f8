/*
 * Picks one sprite for the SpriteRenderer at Start, then removes this component; the sprite stays.
 * The old system picks uniformly from sprites. Otherwise spriteContainers are weighted by
 * probability, with bands scaled to add up to the container count.
 */
using UnityEngine;

public class SpriteRandomizer : MonoBehaviour
{
    public Sprite[] sprites;
    public RandomSpriteContainer[] spriteContainers;
    public bool useOldSystem = true;
    void Start()
    {
        // This is the default and the old-system pick; with sprites empty it uses the first
        // container.
        Sprite sprite = sprites.Length > 0 ? sprites[Random.Range(0, sprites.Length)] : spriteContainers[0].sprite;

        if (!useOldSystem)
        {
            float total = 0;
            for (int i = 0; i < spriteContainers.Length; i++)
            {
                total += spriteContainers[i].probability;
            }
            float multiplier = spriteContainers.Length / total;
            float val = Random.Range(0f, spriteContainers.Length);
            total = 0;
            bool spriteSet = false;
            for (int i = 0; i < spriteContainers.Length; i++)
            {
                if (val < total + spriteContainers[i].probability * multiplier && val > total)
                {
                    sprite = spriteContainers[i].sprite;
                    spriteSet = true;
                    break;
                }
                total += spriteContainers[i].probability * multiplier;
            }
            // If no band matched, for example when val is exactly 0, the first container is used.
            if (!spriteSet)
            {
                sprite = spriteContainers[0].sprite;
            }
        }

        GetComponent<SpriteRenderer>().sprite = sprite;

        //kill yourself
        Destroy(this);
    }
}
