/*
 * Works beside a RewardDice on the same object: the first Interact press while that RewardDice
 * reports the player near waits two seconds, then shows the next tooltip, which is hidden at
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RiskyDicePiggyback : MonoBehaviour
{
    public GameObject nextTooltip;
    private RewardDice parentScript;

    private bool done;
    // Start is called before the first frame update
    void Start()
    {
        parentScript = GetComponent<RewardDice>();
        nextTooltip.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (!done && parentScript.playerNear && Input.GetButtonDown("Interact"))
        {
            // Set before the coroutine starts, so later presses do nothing.
            done = true;
            StartCoroutine(TimedEvent());
        }
    }

    IEnumerator TimedEvent()
    {
        print("EYYYYYYY MACARENA");
        yield return new WaitForSeconds(2);
        nextTooltip.SetActive(true);
    }
}
