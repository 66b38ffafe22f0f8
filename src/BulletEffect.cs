/*
 * Abstract base for effects that subclasses trigger at a 2D position.
 */
using UnityEngine;

public abstract class BulletEffect : MonoBehaviour
{
    public abstract void TriggerEffect(Vector2 position);
}
