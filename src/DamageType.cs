/// <summary>
/// Damage categories passed to IDamageable.DealDamage; Normal is the zero default.
/// </summary>
public enum DamageType
{
    Normal,
    Special,
    DoT
}
