/*
 * Pickup that hands itself to the player on first trigger contact, then hides its animator,
 * collider and sprite and rides along as a child of the player's Items object instead of being
 * destroyed.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Item : MonoBehaviour
{
    protected bool pickedUp;

    public ItemData itemData;

    GameObject prefabReference;

    void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("Player") && !pickedUp)
        {
            // Set first so repeated trigger contacts are ignored.
            pickedUp = true;
            collision.GetComponent<Player>().PickupItem(this);
            GetComponent<Animator>().enabled = false;
            GetComponent<Collider>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            Manager.ItemPopup(this, 2.5f);
            transform.parent = collision.transform.Find("Items");
            transform.localPosition = Vector3.zero;
        }
    }
}
