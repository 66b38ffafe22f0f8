/*
 * Contract for damage receivers: typed damage with an instigator, damage-over-time by color, and
 * an invulnerability flag.
 */
using UnityEngine;

public interface IDamageable
{
    void ApplyDoT(Color color);

    void DealDamage(int amount, GameObject instigator, DamageType damageType);

    void SetInvulnerable(bool value);
    bool GetInvulnerable();
    float GetDoT();
}
