/*
 * Draws a particle arc between the player and the current head while the head is not attached, and
 * starts a thunder strike storm when triggered. Update builds the arc whenever particles is null:
 * end markers parented to the player and the head, the arc prefab, and cached emission modules
 * with their base rates, plus a subscription of StopEffect to the head pickup event. It then
 * stretches and rotates the arc between the two each frame. StopEffect, OnDestroy and
 * TriggerEffect all tear the arc down through the same path.
 */
using DG.Tweening;
using FMODUnity;
using UnityEngine;

public class ArcEffect : MonoBehaviour, IDiceEffect
{
    [Header("Arc Vars")] public GameObject arcPrefab;
    [Header("Arc Vars")] public GameObject arcEndPrefab;
    private HeadProjectile head;

    private GameObject particles;

    private GameObject[] endPoints;

    private ParticleSystem.EmissionModule[] emitters;
    /// <summary>
    /// Starting rateOverTime of each emitter, so distance scaling multiplies the prefab's rate
    /// instead of compounding frame after frame.
    /// </summary>
    private float[] emittersBaseEmissionRate;

    [Header("ThunderStrike vars")] public GameObject thunderStrike;
    public GameObject alternateThunderStrike;

    public int thunderStrikeCount = 2;
    public float thunderStrikeInterval = 0.2f;
    public float thunderstrikeRadius = 5f;
    public float thunderStrikeDelay = 2f;
    public float alternateThunderStrikeChance = 0.02f;

    [Header("Audio")]
    [EventRef]
    public string startArc;
    [EventRef]
    public string stopArc;

    private void Start()
    {
        head = Manager.GetPlayer.currentHead;
    }

    public void Update()
    {
        if (!particles)
        {
            endPoints = new GameObject[2];
            endPoints[0] = Instantiate(arcEndPrefab, Manager.GetPlayer.transform);
            endPoints[0].transform.localPosition = Vector3.zero;
            endPoints[0].transform.localScale = Vector3.one;
            endPoints[1] = Instantiate(arcEndPrefab, Manager.GetPlayer.currentHead.transform);
            endPoints[1].transform.localPosition = Vector3.zero;
            endPoints[1].transform.localScale = Vector3.one;
            RuntimeManager.PlayOneShot(startArc, Vector3.zero);
            particles = Instantiate(arcPrefab);
            var emitterList = particles.GetComponentsInChildren<ParticleSystem>();
            emitters = new ParticleSystem.EmissionModule[emitterList.Length];
            emittersBaseEmissionRate = new float[emitterList.Length];
            for (var i = 0; i < emitters.Length; i++)
            {
                emitters[i] = emitterList[i].emission;
                emittersBaseEmissionRate[i] = emitters[i].rateOverTime.constant;
            }

            EventManager.StartListening(GlobalEvents.OnHeadPickup, StopEffect);
        }

        if (!head.Attached)
        {
            // Half the player-to-head gap. Example: player at (0,0) and head at (4,0) give
            // difference (2,0), so the arc sits at (2,0) with angle 0 plus 90, y scale 4 and four
            // times each base emission rate.
            var difference = (head.transform.position - Manager.GetPlayer.transform.position) / 2;
            particles.transform.position = Vector3.Lerp(head.transform.position, Manager.GetPlayer.transform.position, 0.5f);
            // The extra 90 turns the arc's local up axis along the gap.
            particles.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg + 90);
            particles.transform.localScale = new Vector3(1, difference.magnitude * 2, 1);
            for (var i = 0; i < emitters.Length; i++)
                emitters[i].rateOverTime = difference.magnitude * 2 * emittersBaseEmissionRate[i];
            Debug.DrawLine(head.transform.position, Manager.GetPlayer.transform.position);
        }
    }

    public void StopEffect()
    {
        RuntimeManager.PlayOneShot(stopArc, Vector3.zero);
        // Particle systems are unparented before their owners are destroyed, so live particles
        // finish instead of vanishing with the arc.
        DetachAndDestroyParticles(particles.gameObject);
        DetachAndDestroyParticles(endPoints[0].gameObject);
        DetachAndDestroyParticles(endPoints[1].gameObject);
        Destroy(endPoints[0].gameObject);
        Destroy(endPoints[1].gameObject);
        Destroy(particles);
        // Clearing this is also what makes the next Update build a fresh arc.
        particles = null;
        EventManager.StopListening(GlobalEvents.OnHeadPickup, StopEffect);
    }

    public void OnDestroy()
    {
        // Only tears down when an arc exists, so end markers that were never created are not
        // touched.
        if (particles)
            StopEffect();
    }

    public void TriggerEffect(Vector2 position, GameObject instigator)
    {
        // Random.value lies in [0, 1], so a chance of 0.02 picks the alternate strike about 2% of
        // the time.
        if (Random.value < alternateThunderStrikeChance)
        {
            // The storm runs on its own new object, so it carries on after this arc is torn down.
            var g = new GameObject("ThunderStorm", typeof(ThunderStrikeEffect));
            var t = g.GetComponent<ThunderStrikeEffect>();
            t.TriggerEffect(alternateThunderStrike, head.transform.position, thunderStrikeCount, thunderStrikeInterval,
                            thunderstrikeRadius, thunderStrikeDelay);
        }
        else
        {
            var g = new GameObject("ThunderStorm", typeof(ThunderStrikeEffect));
            var t = g.GetComponent<ThunderStrikeEffect>();
            t.TriggerEffect(thunderStrike, head.transform.position, thunderStrikeCount, thunderStrikeInterval,
                            thunderstrikeRadius, thunderStrikeDelay);
        }

        if (particles)
            StopEffect();
    }

    public void DetachAndDestroyParticles(GameObject g)
    {
        var r = g.GetComponentsInChildren<ParticleSystem>();
        foreach (var p in r)
        {
            var main = p.main;
            p.transform.parent = null;
            // With looping off, each system destroys itself once its remaining particles have
            // played out.
            main.stopAction = ParticleSystemStopAction.Destroy;
            main.loop = false;
        }
    }
}
