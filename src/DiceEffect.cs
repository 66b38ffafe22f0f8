/*
 * Base class whose virtual TriggerEffect does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class DiceEffect : MonoBehaviour
{
    public virtual void TriggerEffect(Vector2 position, GameObject instigator)
    {
    }
}
