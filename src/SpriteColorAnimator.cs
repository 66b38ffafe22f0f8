/*
 * Eases a sprite and an optional shadow back toward the colours recorded in Start, or toward
 * transparent when hideSprites is set. FlashColor sets a colour instantly, which then fades back.
 * Without a renderer the component disables itself.
 */
using UnityEngine;

public class SpriteColorAnimator : MonoBehaviour
{
    public SpriteRenderer renderer;
    public SpriteRenderer shadowRenderer;
    Color originalColor;
    Color shadowColor;

    public bool hideSprites = false;

    void Start()
    {
        if (renderer)
        {
            originalColor = renderer.color;
        }
        if (shadowRenderer)
        {
            shadowColor = shadowRenderer.color;
        }
        if (!renderer)
        {
            Debug.LogWarning("No renderer found in " + name + ", color will not update");
            enabled = false;
        }
    }

    void Update()
    {
        ColorUpdate();
    }

    private void ColorUpdate()
    {
        Color col = originalColor;
        Color shadowCol = shadowColor;
        float speed = 10f;
        if (hideSprites)
        {
            speed = 20f;
            col.a = 0;
            shadowCol.a = 0;
        }
        // At 60 fps, t = 10/60 ≈ 0.17, so each frame closes about a sixth of the remaining gap;
        // hiding doubles that rate.
        renderer.color = Color.Lerp(renderer.color, col, Time.deltaTime * speed);
        if (shadowRenderer)
        {
            shadowRenderer.color = Color.Lerp(shadowRenderer.color, shadowCol, Time.deltaTime * speed);
        }
    }

    public void FlashColor(Color color)
    {
        renderer.color = color;
    }
}
