/*
 * Draws a sprite in front of or behind the player by comparing the player's y with a fixed line at
 * this object's y plus yOffset. It sets sortingOrder four above or four below its starting value.
 */
using UnityEngine;

public class SpriteLayerSwapper : MonoBehaviour
{
    private Transform reference;
    private int layerOrder;
    public float yOffset;

    private SpriteRenderer spriteRender;

    private float yPos;
    private bool layerSwappedUp;
    private bool layerSwappedDown;

    //Called before 1st frame
    void Start()
    {
        spriteRender = GetComponent<SpriteRenderer>();

        // Fixed at Start, so moving the object later does not move the line.
        yPos = transform.position.y + yOffset;

        // Without a Manager instance the component disables itself, so Update never reads the
        // unset reference.
        if (Manager.m_instance)
        {
            reference = Manager.GetPlayer.transform;
            layerOrder = spriteRender.sortingOrder;
            spriteRender.sortingLayerID = Manager.GetPlayer.GetSpriteRenderer.sortingLayerID;
        }
        else
            enabled = false;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;

        // A one-unit red line at the threshold height, drawn in the editor while the object is
        // selected.
        Gizmos.DrawLine(new Vector3(transform.position.x + 0.5f, transform.position.y + yOffset, 0), new Vector3(transform.position.x - 0.5f, transform.position.y + yOffset, 0));
    }

    private void Update()
    {
        if (yPos < reference.position.y)
        {
            // The two flags make each branch assign sortingOrder only when the player crosses the
            // line. Both start false, so the first Update always assigns.
            if (!layerSwappedUp)
            {
                layerSwappedUp = true;
                layerSwappedDown = false;

                spriteRender.sortingOrder = layerOrder + 4;
            }
        }
        else
        {
            if (!layerSwappedDown)
            {
                layerSwappedUp = false;
                layerSwappedDown = true;

                spriteRender.sortingOrder = layerOrder - 4;
            }
        }
    }
}
