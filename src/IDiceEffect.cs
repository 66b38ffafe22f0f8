/*
 * Contract for a dice effect fired at a 2D position by an instigator.
 */
using UnityEngine;

public interface IDiceEffect
{
    void TriggerEffect(Vector2 position, GameObject instigator);
}
