/*
 * Implements the damage and movement interfaces with empty bodies, so the boss's die takes hits,
 * knockback and DoT calls without reacting, reporting DoT 1 and not invulnerable.
 */
using Random = UnityEngine.Random;
using UnityEngine;

public class Boss_1_Die : MonoBehaviour, IDamageable, IMovable
{
    public void DealDamage(int amount, GameObject instigator, DamageType type)
    {

    }
    public void Kill()
    {

    }

    public void ApplyKnockback(Vector3 origin, float force)
    {

    }
    
    public void ApplyDoT(Color color)
    {

    }

    public float GetDoT()
    {
        return 1;
    }

    public void SetInvulnerable(bool value)
    {

    }
    public bool GetInvulnerable()
    {
        return false;
    }
}
