/*
 * Forwards Next to the TooltipCollider the player last entered.
 */
using UnityEngine;

public class TooltipManager : MonoBehaviour
{
    public TooltipCollider currentTooltip;
    public void Next()
    {
        currentTooltip.NextTooltip();
    }
}
