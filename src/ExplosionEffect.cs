/*
 * Deals area damage around a point after briefly tinting the instigating head. TriggerEffect
 * clones this object and runs the routine on the clone, which destroys itself at the end. The
 * routine waits a frame, plays the FMOD event if one is set, tints a head projectile instigator,
 * damages enemies in radius, spawns particles, shakes the camera and restores the tint half a
 * second later.
 */
using System.Collections;
using DG.Tweening;
using FMODUnity;
using UnityEngine;

public class ExplosionEffect : MonoBehaviour, IDiceEffect
{
    public GameObject particles;
    public float radius = 2f;
    public float delay = 0.15f;
    public int damage = 5;
    private GameObject instigator;
    private GameObject instance;
    private Vector2 position;
    /*End of basic default vars*/

    /*Use if needing to change color*/
    public Color explodeColor;

    [Header("Audio")]
    [EventRef] public string triggerEvent;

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
        // An empty event string skips the sound.
        if (triggerEvent.Length > 0)
        {
            RuntimeManager.PlayOneShot(triggerEvent, position);
        }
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

        // OverlapSphere is the 3D query, so the 2D position is used with z = 0.
        var hits = Physics.OverlapSphere(position, radius);
        for (var i = 0; i < hits.Length; i++)
            if (hits[i].transform.CompareTag("Enemy"))
            {
                // Unlike the poison effect, enemy-tagged projectiles are damaged too, flagged
                // first so that their death destroys them.
                if (hits[i].transform.GetComponent<Projectile>()) hits[i].transform.GetComponent<Projectile>().destroyOnDeath = true;
                // The clone itself is passed as the damage source, not the instigator.
                hits[i].transform.GetComponent<IDamageable>().DealDamage(damage, gameObject, DamageType.Special);
            }

        // Particles spawn at the instigator, so none spawn once it is gone.
        if (instigator)
            Instantiate(particles, instigator.transform.position, particles.transform.rotation);
        Manager.GetCamera.SetScreenShake(0.5f, 0.4f);
        if (rendererFound)
        {
            // Waits half a second, then restores the color saved before tinting, if the instigator
            // still exists.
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
