/*
 * Active item whose activation re-rolls the player's current head.
 */
using UnityEngine;

public class AutoCup : ActiveItem
{
    protected override void Activate()
    {
        Manager.GetPlayer.currentHead.ReRoll();
    }
}
