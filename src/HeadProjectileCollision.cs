/*
 * Forwards trigger contacts from a child collider to the parent HeadProjectile, skipping objects
 * on layers 5 and 9.
 */
using UnityEngine;

public class HeadProjectileCollision : MonoBehaviour
{
    private HeadProjectile parent;


    // Start is called before the first frame update
    void Start()
    {
        // The parent object must carry a HeadProjectile.
        parent = transform.parent.GetComponent<HeadProjectile>();
    }

    private void OnTriggerEnter(Collider collision)
    {
        switch (collision.gameObject.layer)
        {
            case 5:
                return;
            case 9:
                return;
        }

        parent.TriggerEvent(collision);
    }
}
