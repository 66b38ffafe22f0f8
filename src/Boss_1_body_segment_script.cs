/*
 * Forwards hits on a boss body segment to the Boss_1 on its parent, found in Start, always as
 * Normal damage; a DoT application becomes one direct hit, and knockback does nothing.
 */
using Random = UnityEngine.Random;
using UnityEngine;
public class Boss_1_body_segment_script : MonoBehaviour, IDamageable, IMovable
{
	private GameObject parent;
	private Boss_1 script;
    private OnEnemyDeath onDeath;

    void Start()
	{
		script = transform.parent.GetComponent<Boss_1>();
	}

	public void DealDamage(int amount, GameObject instigator, DamageType damageType)
	{	
		script.DealDamage(amount, instigator, DamageType.Normal);
	}

	public void Kill()
	{
		
	}

	public void ApplyKnockback(Vector3 origin, float force)
	{
	}

	public void ApplyDoT(Color color)
	{
		script.DealDamage(1, gameObject, DamageType.Normal);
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
