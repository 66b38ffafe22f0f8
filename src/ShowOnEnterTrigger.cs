/*
 * Fades a text in while the player stays in the trigger and out after leaving. Each physics step
 * inside sets the target alpha to 1, the target then decays by one per second, and the text's
 * alpha eases toward it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShowOnEnterTrigger : MonoBehaviour
{
    bool playerInTrigger;

    public TextMeshPro textToShow;

    // Update is called once per frame
    void Update()
    {
        Color col = textToShow.color;
        col.a = Mathf.Lerp(col.a, lerpVal, Time.deltaTime * 4);
        textToShow.color = col;

        lerpVal = Mathf.Max(lerpVal - Time.deltaTime, 0);
    }

    float lerpVal;
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            lerpVal = 1;
        }
    }
}
