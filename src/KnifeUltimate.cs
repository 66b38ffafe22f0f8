/*
 * Deals one special damage to an enemy for each particle collision reported against it.
 */
using System.Collections.Generic;
using UnityEngine;

public class KnifeUltimate : MonoBehaviour
{
    public ParticleSystem part;
    public List<ParticleCollisionEvent> collisionEvents;

    // Start is called before the first frame update
    private void Start()
    {
        // Start replaces any inspector-assigned system with this object's own ParticleSystem.
        part = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    private void OnParticleCollision(GameObject other)
    {
        var numCollisionEvents = part.GetCollisionEvents(other, collisionEvents);
        var i = 0;

        // Three collision events in one call deal three damage, each from this object.
        while (i < numCollisionEvents)
        {
            if (other.CompareTag("Enemy")) other.GetComponent<IDamageable>().DealDamage(1, gameObject, DamageType.Special);
            i++;
        }
    }
}
