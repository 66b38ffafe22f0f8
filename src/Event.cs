/*
 * A tutorial step that, once started, rolls the player's current die, waits 0.7 seconds, then
 * shows the next tooltip and destroys its own object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Event : MonoBehaviour
{
    public GameObject nextTooltip;
    // Start is called before the first frame update
    void Start()
    {
        // Hidden until RunEvent finishes, so the next step cannot appear before the roll.
        nextTooltip.SetActive(false);
    }

    public void StartEvent() {
        StartCoroutine(RunEvent());
    }

    IEnumerator RunEvent() {
        Manager.GetPlayer.currentHead.dieAnimator.RollDie(.5f, 5);
        
        yield return new WaitForSeconds(.7f);

        nextTooltip.SetActive(true);
        Destroy(gameObject);
    }
}
