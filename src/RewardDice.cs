using UnityEngine;

/// <summary>
/// Reward die: Interact while the player stands in its trigger rolls it once and drops a random
/// item where it lies.
/// </summary>
public class RewardDice : MonoBehaviour
{
    [HideInInspector] public bool playerNear;
    private bool rolled;

    void Update()
    {
        if (!rolled && playerNear && Input.GetButtonDown("Interact"))
        {
            rolled = true;
            Instantiate(WorldGenManager.GetRandomItem, transform.position, Quaternion.identity);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerNear = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            playerNear = false;
        }
    }
}
