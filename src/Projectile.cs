using UnityEngine;

/// <summary>
/// Bullet moved by its Rigidbody; its collider is a trigger. It ends on its first hit, on a wall
/// (a solid collider on the Default layer, as HeadProjectile takes walls) or after lifeTime.
/// </summary>
public class Projectile : MonoBehaviour, IDamageable
{
    public float speed = 10;
    public float lifeTime = 2;

    [HideInInspector] public bool destroyOnDeath;

    private int damage;
    private DamageSource source;
    private EffectGroup effect;
    private Rigidbody rigidbody;
    private float elapsedTime;
    private bool hit;

    public void InitProjectile(int damage, DamageSource source, Vector2 direction, Vector2 shooterVelocity, EffectGroup effect, Vector2 lookDirection)
    {
        this.damage = damage;
        this.source = source;
        this.effect = effect;
        rigidbody = GetComponent<Rigidbody>();
        rigidbody.velocity = direction * speed + shooterVelocity;
        transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(lookDirection.y, lookDirection.x) * Mathf.Rad2Deg);
    }

    private void Update()
    {
        elapsedTime += Time.deltaTime;
        if (elapsedTime > lifeTime)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (hit)
        {
            return;
        }

        if (source == DamageSource.friendly && other.CompareTag("Enemy"))
        {
            other.GetComponent<IDamageable>().DealDamage(damage, gameObject, DamageType.Normal);
            Manager.GetPlayer.currentHead.AddCharge(1);
            // The bullet is gone by the time the variants play out, so they are credited to the hero.
            if (effect)
            {
                effect.TriggerBulletVariant(transform.position, Manager.GetPlayer.gameObject);
            }
            End();
        }
        else if (source == DamageSource.hostile && other.CompareTag("Player"))
        {
            other.GetComponent<IDamageable>().DealDamage(damage, gameObject, DamageType.Normal);
            End();
        }
        else if (!other.isTrigger && other.gameObject.layer == LayerMask.NameToLayer("Default") && !other.CompareTag("Player") && !other.CompareTag("Enemy"))
        {
            End();
        }
    }

    private void End()
    {
        hit = true;
        Destroy(gameObject);
    }

    public void DealDamage(int amount, GameObject instigator, DamageType damageType)
    {
        if (destroyOnDeath)
        {
            End();
        }
    }

    public void ApplyDoT(Color color)
    {
    }

    public float GetDoT()
    {
        return 0;
    }

    public void SetInvulnerable(bool value)
    {
    }

    public bool GetInvulnerable()
    {
        return false;
    }
}
