/*
 * One step in a chain of tutorial tooltips. Entering the trigger writes this step's text into the
 * shared tooltip panel and registers this step with the panel's TooltipManager. The trigger button
 * or TooltipManager.Next then activates the next step and destroys this one.
 */
using UnityEngine;

public class TooltipCollider : MonoBehaviour
{
    public string triggerButtonName;
    public string text;
    public int fontSize;

    public GameObject nextTooltip;

    private bool active;
    // Start is called before the first frame update
    void Start()
    {
        //disable next tooltip when you dont need them
        if (nextTooltip != null)
        {
            // Also hides the step after the next one, because a hidden step does not run its own
            // Start until it is activated.
            if(nextTooltip.GetComponent<Event>() != null && nextTooltip.GetComponent<Event>().nextTooltip != null)
                nextTooltip.GetComponent<Event>().nextTooltip.SetActive(false);
            else
            if (nextTooltip.GetComponent<TooltipCollider>() != null && nextTooltip.GetComponent<TooltipCollider>().nextTooltip != null)
                nextTooltip.GetComponent<TooltipCollider>().nextTooltip.SetActive(false);

            nextTooltip.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("Player"))
        {
            // The text field's parent is the panel, which also carries the TooltipManager.
            TutorialManager.GetTooltipTextField().transform.parent.gameObject.SetActive(true);

            TutorialManager.GetTooltipTextField().text = text;
            TutorialManager.GetTooltipTextField().fontSize = fontSize;
            TutorialManager.GetTooltipTextField().transform.parent.GetComponent<TooltipManager>().currentTooltip = this;

            active = true;
        }
    }

    private void Update()
    {
        // With an empty triggerButtonName, the step only advances through NextTooltip, e.g. from
        // TooltipManager.Next; only this button path hides the panel.
        if (active && triggerButtonName != string.Empty && Input.GetButtonDown(triggerButtonName))
        {
            TutorialManager.GetTooltipTextField().transform.parent.gameObject.SetActive(false);
            NextTooltip();
        }
    }

    public void NextTooltip()
    {
        if (nextTooltip != null)
        {
            nextTooltip.SetActive(true);
            // An Event next step starts its die roll as soon as it is shown.
            if(nextTooltip.GetComponent<Event>() != null)
                nextTooltip.GetComponent<Event>().StartEvent();
        }
        Destroy(gameObject);
    }
}
