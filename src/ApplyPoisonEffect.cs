/*
 * Applies damage over time to enemies around a point. TriggerEffect clones this object, hands the
 * clone the instigator and position, and runs the routine on the clone, so each trigger works on
 * its own copy, which destroys itself at the end. The routine waits a frame, tints a head
 * projectile instigator toward explodeColor, applies the effect to enemies in radius, grants the
 * current head one charge if any were hit, spawns particles and then restores the tint.
 */
using System.Collections;
using UnityEngine;

public class ApplyPoisonEffect : MonoBehaviour, IDiceEffect
{
    public GameObject particles;
    public float radius = 2f;
    public float delay = 0.15f;
    public int damage = 5;
    private GameObject instigator;
    private GameObject instance;
    private Vector2 position;
    /*End of basic default vars*/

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
        var c = Color.white;
        var rendererFound = false;
        yield return new WaitForEndOfFrame();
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
                    // Lerps from the already tinted color with t = elapsed / delay, so the tint
                    // closes in faster than linear and reaches explodeColor once elapsed passes
                    // delay.
                    renderer.color = Color.Lerp(renderer.color, explodeColor, elapsedTime / time);
                }
            }

        var hits = Physics.OverlapSphere(position, radius);
        var hitEnemy = false;
        for (var i = 0; i < hits.Length; i++)
            if (hits[i].transform.CompareTag("Enemy"))
            {
                // Enemy-tagged projectiles are skipped, so they neither get the effect nor count
                // toward the charge.
                if (hits[i].transform.GetComponent<Projectile>()) continue;

                hitEnemy = true;
                hits[i].transform.GetComponent<IDamageable>().ApplyDoT(explodeColor);
            }

        // One charge in total, however many enemies were hit.
        if (hitEnemy) Manager.GetPlayer.currentHead.AddCharge(1);

        if (particles && instigator)
            Instantiate(particles, instigator.transform.position, Quaternion.identity);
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
