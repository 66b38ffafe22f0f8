using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Experimental.Input;

/// <summary>
/// The dice power menu, shown while a picked-up effect waits for a side; its children are the six
/// UI_DicePowerSelector sides, and the side chosen calls Close.
/// </summary>
public class AssignDicePower : MonoBehaviour
{
    private EffectGroup effect;

    public void Open(EffectGroup effect)
    {
        this.effect = effect;
        gameObject.SetActive(true);
        // A gamepad has no pointer, so the first side is selected for its south button to pick.
        if (Gamepad.current != null)
        {
            GetComponentInChildren<Selectable>().Select();
        }
    }

    public void Close(bool assign, int side)
    {
        if (assign)
        {
            Manager.GetPlayer.currentHead.dieEffects[side] = effect;
        }
        gameObject.SetActive(false);
        Manager.GetPlayer.canMove = true;
    }
}
