/*
 * Detonates damage over time already on enemies around a point and applies it to those without.
 * TriggerEffect clones this object and runs the routine on the clone, which destroys itself at the
 * end. The routine waits a frame, attaches charge particles to the instigator, tints a head
 * projectile instigator, then handles each enemy in radius in turn after a short random wait,
 * shakes the camera and restores the tint.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ExpungeEffect : MonoBehaviour, IDiceEffect
{
    public GameObject particles;
    public GameObject chargeParticles;
    public GameObject enemyHitParticles;
    public float radius = 2f;
    public float delay = 0.15f;
    public int damage = 5;
    private GameObject instigator;
    private GameObject instance;
    private Vector2 position;
    /*End of basic default vars*/

    /*Use if needing to change color*/
    public Color explodeColor;

    public void TriggerEffect(Vector2 position, GameObject instigator)
    {
        var g = Instantiate(this);
        g.instigator = instigator;
        g.position = position;

        g.StartTriggerRoutine();
    }

    public void StartTriggerRoutine()
    {
        StartCoroutine(TriggerRoutine());
    }

    public IEnumerator TriggerRoutine()
    {
        //Particle spawn and color change
        var c = Color.white;
        var rendererFound = false;
        yield return new WaitForEndOfFrame();
        if (instigator)
            Instantiate(chargeParticles, instigator.transform.position, chargeParticles.transform.rotation, instigator.transform);
        if (instigator)
            if (instigator.GetComponent<HeadProjectile>())
            {
                rendererFound = true;
                var renderer = instigator.GetComponent<SpriteRenderer>();
                c = renderer.color;
                var elapsedTime = 0f;
                var time = delay;
                while (elapsedTime < time)
                {
                    yield return new WaitForEndOfFrame();
                    elapsedTime += Time.deltaTime;
                    renderer.color = Color.Lerp(renderer.color, explodeColor, elapsedTime / time);
                }
            }

        // Enemies are gathered after the tint; the staggered waits below make the loop take up to
        // 0.05 s per enemy.
        var hits = Physics.OverlapSphere(position, radius);

        if (particles && instigator)
            Instantiate(particles, transform.position, particles.transform.rotation, instigator.transform);
        for (var i = 0; i < hits.Length; i++)
            if (hits[i].transform.CompareTag("Enemy"))
            {
                // Random stagger of up to 0.05 s per enemy; an enemy destroyed during the wait
                // is skipped.
                yield return new WaitForSeconds(Random.value * 0.05f);
                if (!hits[i] || hits[i].transform.GetComponent<Projectile>()) continue;
                var enemy = hits[i].transform.GetComponent<IDamageable>();
                if (enemy.GetDoT() > 0)
                {
                    enemy.ApplyDoT(explodeColor);
                    // The effect is reapplied first; precedence then gives damage * floor(DoT) +
                    // 1, so damage 5 with DoT 2.7 deals 11, credited to the instigator.
                    enemy.DealDamage(damage * (int)enemy.GetDoT() + 1, instigator, DamageType.Special);
                    Instantiate(enemyHitParticles, hits[i].transform.position, enemyHitParticles.transform.rotation, hits[i].transform);
                }
                else
                    enemy.ApplyDoT(explodeColor);
            }

        Manager.GetCamera.SetScreenShake(0.4f, 1f);
        if (rendererFound)
        {
            yield return new WaitForSeconds(.5f);
            if (instigator)
                instigator.GetComponent<SpriteRenderer>().color = c;
        }

        Destroy(gameObject);
    }

    public void SimulateUpdate(GameObject source)
    {
    }
}
