/*
 * Tracks health for an object that can be hit directly or by damage over time, flashing a child
 * SpriteColorAnimator when one is present. Normal hits are blocked while invulnerable, and each
 * hit opens a 0.2 second invulnerable window, while DoT ticks go through regardless. When health
 * reaches zero it calls Kill on the object's IEnemy component.
 */
using System.Collections;
using UnityEngine;

public class Damageable : MonoBehaviour, IDamageable
{
    public delegate void OnTakeDamage(int amount);
    public OnTakeDamage onTakeDamage;
    private float dotTick;
    private int dotCount;
    private Color dotColor;
    
    [HideInInspector] public int health;
    public int maxHealth;
    
    public bool invulnerable;

    private SpriteColorAnimator colorAnimator;
    
    private void Start()
    {
        health = maxHealth;
        if (GetComponentInChildren<SpriteColorAnimator>()) colorAnimator = GetComponentInChildren<SpriteColorAnimator>();
    }

    private void Update()
    {
        CooldownUpdate();
    }

    public void ApplyDoT(Color color)
    {
        // One application deals 2 damage: the first tick on the next update, the second a second
        // later.
        dotCount += 2;
        dotColor = color;
    }
    
    public float GetDoT()
    {
        return dotCount;
    }
    
    public void DealDamage(int amount, GameObject instigator, DamageType damageType)
    {
        // Only Normal damage checks invulnerability, so DoT ticks still land during the window
        // each hit starts.
        if(!invulnerable || damageType != DamageType.Normal)
        {
            if (colorAnimator) colorAnimator.FlashColor(Color.red);
            StartCoroutine(TriggerInvulnerability(0.2f));

            health -= amount;
            onTakeDamage?.Invoke(amount);
            if (health <= 0) GetComponent<IEnemy>().Kill();
        }
    }

    public IEnumerator TriggerInvulnerability(float delay)
    {
        SetInvulnerable(true);
        yield return new WaitForSeconds(delay);
        SetInvulnerable(false);
    }

    private void CooldownUpdate()
    {
        if (dotCount > 0)
        {
            dotTick -= Time.deltaTime;
            if (dotTick < 0)
            {
                dotCount--;
                dotTick = 1;

                if (colorAnimator) colorAnimator.FlashColor(dotColor);
                DealDamage(1, gameObject, DamageType.DoT);
            }
        }
    }

    public void SetInvulnerable(bool value)
    {
        invulnerable = value;
    }

    public bool GetInvulnerable()
    {
        return invulnerable;
    }
}
