/*
 * BulletEffect subclass whose TriggerEffect does nothing with the given position.
 */
using UnityEngine;

public class BulletEffect_Explosion : BulletEffect
{
    public override void TriggerEffect(Vector2 position)
    {
    }
}
