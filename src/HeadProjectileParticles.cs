/*
 * Drives the charge glow sprite and burst particles around the head. The glow sprite is moved out
 * from under this object and starts invisible. Each frame it pulses red while the head is charged
 * and fades out otherwise. FireParticles plays the circular systems and flashes the sprite, which
 * Update then eases back.
 */
using UnityEngine;

public class HeadProjectileParticles : MonoBehaviour
{
    public ParticleSystem[] circulars;
    private Color originalColor;
    private SpriteRenderer sprite;
    private Color currentColor;
    private HeadProjectile parent;
    
    // Start is called before the first frame update
    void Start()
    {
        sprite = GetComponentInChildren<SpriteRenderer>();
        // Moved up one level so it is no longer a child of this object.
        sprite.transform.parent = transform.parent;
        originalColor = sprite.color;
        sprite.color = new Color(1, 1, 1, 0);
        parent = GetComponentInParent<HeadProjectile>();
    }

    // Update is called once per frame
    void Update()
    {
        currentColor = sprite.color;
        if (parent.IsCharged)
        {
            // Sin of 30 times the game time swings the color quickly between transparent red and
            // full red. Negative values clamp to the transparent end, so the pulse spends part of
            // each cycle there.
            Color col = Color.Lerp(new Color(1,0,0,0), Color.red, Mathf.Sin(30f * Time.time));
            col.a = originalColor.a;
            // The alpha stays at the original value while the color eases toward the pulse.
            currentColor = Color.Lerp(currentColor, col, Time.deltaTime * 5);
        }
        else
        {
            currentColor.a = Mathf.Lerp(currentColor.a, 0, Time.deltaTime * 5);
            currentColor.r = originalColor.r;
            currentColor.g = originalColor.g;
            currentColor.b = originalColor.b;
        }

        sprite.color = currentColor;
        // Eases back to normal scale after the 1.1 scale set in FireParticles.
        sprite.transform.localScale = Vector3.Lerp(sprite.transform.localScale, Vector3.one, Time.deltaTime * 5f);
    }

    public void FireParticles(int amount)
    {
        transform.localPosition = Vector3.zero;
        for (int i = 0; i < circulars.Length; i++)
        {
            
            circulars[i].Play();
        }

        sprite.color = originalColor;

        sprite.transform.localScale = Vector3.one * 1.1f;
    }
}
