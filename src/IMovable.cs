/*
 * Contract for objects that take knockback from an origin point with a force.
 */
using UnityEngine;

public interface IMovable
{     
    void ApplyKnockback(Vector3 origin, float force);
}
