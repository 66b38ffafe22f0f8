/*
 * Draws health as a row of heart containers and counts it in halves: currentCount is half-hearts
 * filled and currentMaxCount is twice the number of containers. The first child is cloned for new
 * containers, and each container's own first child is the image that shows it as empty, half or
 * full.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthUI : MonoBehaviour
{
    GameObject healthPrefab;

    public Sprite fullHeartSprite;
    public Sprite halfHeartSprite;

    int currentCount = 2;
    int currentMaxCount = 2;
    
    void Start()
    {
        healthPrefab = transform.GetChild(0).gameObject;
        // Adds containers until the row covers the player's maximum; e.g. one child and maxHealth
        // 6 runs i = 2 and 4, giving three hearts.
        for(int i = transform.childCount * 2; i < Manager.GetPlayer.maxHealth; i += 2)
        {
            IncrementMaxHealth();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void IncrementMaxHealth()
    {
        // A new heart starts invisible; the two IncrementHealth calls then add two halves, which
        // fill this heart only if health was already at the old maximum.
        GameObject health = Instantiate(healthPrefab, transform, false);
        health.transform.GetChild(0).GetComponent<Image>().sprite = halfHeartSprite;

        health.transform.GetChild(0).GetComponent<Image>().color = Color.clear;
        currentMaxCount += 2;

        IncrementHealth();
        IncrementHealth();
    }

    public void IncrementHealth()
    {
        if (currentCount < currentMaxCount)
        {
            // Half-heart n belongs to heart n/2; an even count shows that heart as half, and an
            // odd count completes it to full.
            int index = currentCount / 2;    
            if (currentCount % 2 == 1)
            {
                transform.GetChild(index).GetChild(0).GetComponent<Image>().sprite = fullHeartSprite;
                transform.GetChild(index).GetChild(0).GetComponent<Image>().color = Color.white;
            }
            else
            {
                transform.GetChild(index).GetChild(0).GetComponent<Image>().sprite = halfHeartSprite;
                transform.GetChild(index).GetChild(0).GetComponent<Image>().color = Color.white;
            }
            currentCount++;
        }
    }

    public void DecrementHealth()
    {
        if (currentCount > 0)
        {
            // Example from 4: index 1, the count drops to 3 (odd) and heart 1 turns half. From 3:
            // index 0, the count drops to 2 (even) and heart index+1, which is heart 1, is hidden.
            int index = currentCount / 2 - 1;

            print(index);


            currentCount--;
            if (currentCount % 2 == 1)
            {
                transform.GetChild(index).GetChild(0).GetComponent<Image>().sprite = halfHeartSprite;
                transform.GetChild(index).GetChild(0).GetComponent<Image>().color = Color.white;
            }
            else
            {
                transform.GetChild(index + 1).GetChild(0).GetComponent<Image>().color = Color.clear;
            }
        }
    }

    public void DecrementMaxHealth()
    {
        // Removes the last container and clamps health so it cannot exceed the new maximum.
        Destroy(transform.GetChild(currentMaxCount / 2 - 1).gameObject);

        currentMaxCount -= 2;
        if (currentCount > currentMaxCount)
        {
            currentCount = currentMaxCount;
        }
    }
}
