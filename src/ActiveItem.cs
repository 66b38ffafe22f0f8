/*
 * Lets a picked-up item run its Activate hook when the Power button is pressed, then blocks reuse
 * for cooldown seconds while ActiveItemUI's CoolDown coroutine runs alongside.
 */
using System.Collections;
using UnityEngine;

public class ActiveItem : Item
{
    [HideInInspector] public bool ready = true;
    public float cooldown;

    protected ActiveItem activeItem;

    // Update is called once per frame
    private void Update()
    {
        if (pickedUp && ready && Input.GetButtonDown("Power"))
        {
            Activate();

            // Ready turns false before this call returns, because the coroutine runs up to its
            // first yield at once, so further presses are ignored from this frame on.
            StartCoroutine(CooldownCountdown());
            StartCoroutine(Manager.ActiveItemUI.CoolDown(cooldown));
        }
    }


    protected virtual void Activate()
    {
    }

    public IEnumerator CooldownCountdown()
    {
        ready = false;

        yield return new WaitForSeconds(cooldown);

        ready = true;
    }
}
