/*
 * Destroys any object colliding with this one whose tag equals tagToCompare.
 */
using UnityEngine;

public class DestroyOnEnterTrigger : MonoBehaviour
{
    public string tagToCompare = "Enemy";

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == tagToCompare)
            Destroy(collision.gameObject);
    }
}
