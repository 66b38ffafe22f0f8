/*
 * Runs the player's die-shaped head, which either rides on the player through a spring joint or
 * flies free after being thrown. A die roll picks currentSide, which selects the damage dealt, the
 * attached effect group and how much charge is needed, so dieEffects is indexed by the same side
 * numbers as the animator's sprites. Hits while thrown damage enemies or bounce the head back
 * toward the player, and once enough charge builds up TriggerDice fires the side's effect and
 * queues the next roll. A separate drop shadow is kept on the ground below the head and also
 * decides when it counts as grounded.
 */
using System;
using DialogueEditor;
using MilkShake;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;

public class HeadProjectile : MonoBehaviour
{
    [Range(4,20)] public int sides = 6;
    public EffectGroup[] dieEffects;
    public LayerMask detachedCollisionLayer;
    public LayerMask attachedCollisionLayer;
    public Rigidbody rigidbody;
    public DieRollAnimator dieAnimator;

    
    
    private HeadProjectileParticles particleHandler;
    private Player player;
    private BoxCollider collider;
    private SpriteRenderer renderer;
    private SpringJoint joint;
    public Vector3 attachedOffset;
    [HideInInspector]
    public bool attached;
    public int currentSide;
    [HideInInspector]
    public bool armed;
    [HideInInspector] 
    public bool canBePickedUp;
    [HideInInspector]
    public bool rollingHead;
    [HideInInspector]
    public SpriteRenderer dropShadow;
    public float bouncebackForce = 1000;

    private float timeSinceShot;
    /// <summary>
    /// Replaced by the side's requirement in ResetCharge after every roll.
    /// </summary>
    private int chargeMax = 3;
    private bool grounded;

    public bool Attached
    {
        get { return attached; }
    }

    public bool Armed
    {
        get { return armed; }
    }

    Color originalColor;
    private ParticleSystem headParticles;
    private NavMeshAgent navAgent;
    
    public bool hideHead;
    [HideInInspector]
    public bool ignoreNextRoll;
    private bool isCharged;
    private int charge;

    [HeaderAttribute("Audio")] [EventRef]
    public string headHitEvent;

    [EventRef] 
    public string headHitWallEvent;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
        collider = GetComponent<BoxCollider>();
        joint = GetComponent<SpringJoint>();
        dieAnimator = GetComponent<DieRollAnimator>();
        dieAnimator.Init();
        player = Manager.GetPlayer;
        renderer = GetComponent<SpriteRenderer>();
        originalColor = renderer.color;
        headParticles = GetComponent<ParticleSystem>();

        // The shadow is detached from the head so it stays on the ground instead of following the
        // head's position.
        if (transform.Find("DropShadow"))
        {
            dropShadow = transform.Find("DropShadow").GetComponent<SpriteRenderer>();
            dropShadow.transform.parent = null;
        }
        else
        {
            Debug.LogError("No DropShadow Sprite found under dice");
        }

        // A head spawned under the player starts attached.
        if (GetComponentInParent<Player>())
        {
            attached = true;
            AttachHead(player.gameObject);
        }

        // Subscribed before the first roll so FinishRoll receives its result.
        dieAnimator.onFinishRoll += FinishRoll;

        ReRoll();
    }

    public bool ReRollOnPickup
    {
        set { reRollOnPickup = value; }
    }

    // Update is called once per frame
    void Update()
    {
        // Only effect groups that ask for it get a per-frame tick.
        if (dieEffects[currentSide] && dieEffects[currentSide].simulateUpdate)
        {
            dieEffects[currentSide].SimulatedUpdate(gameObject);
        }
        
        
        
        if (attached)
        {
            Vector3 dir = player.transform.position - transform.position;


            Color col = dropShadow.color;
            // While attached the shadow fades out at a rate of six per second.
            col.a = Mathf.Lerp(col.a, 0, Time.deltaTime * 6);
            dropShadow.color = col;
        }
        else
        {
            timeSinceShot += Time.deltaTime;
            Color col = dropShadow.color;
            // Shadow alpha follows speed: at rest 0.2, at speed 5 it is 0.45, and from speed 10 up
            // it stays at 0.7.
            col.a = Mathf.Clamp01(rigidbody.velocity.magnitude / 10f) * 0.5f + 0.2f;
            dropShadow.color = col;

 
            if (grounded)
            {
                // A grounded head overlapping the Water layer is dragged toward the nearest
                // navmesh point within 10 units, so it can be picked up again.
                Collider[] waterCollision = Physics.OverlapBox(transform.position, collider.size * 0.5f, Quaternion.identity, LayerMask.GetMask("Water"));
                if (waterCollision.Length > 0)
                {


                    NavMeshHit navmeshPos;
                    NavMesh.SamplePosition(transform.position, out navmeshPos, 10f, NavMesh.AllAreas);
                    transform.position = Vector3.Lerp(transform.position,
                        navmeshPos.position, Time.deltaTime * 16f);
                    
                }
            }
        }
        

        
        if (hideHead)
        {
            Color col = renderer.color;
            col.a = Mathf.Lerp(col.a, 0, Time.deltaTime * 5f);
            renderer.color = col;
            
            // Emission stops when hidden or while detached; Play only resumes while attached and
            // shown.
            if (!headParticles.isStopped || !attached)
            {
                headParticles.Stop(false, ParticleSystemStopBehavior.StopEmitting);
            }
        }
        else
        {
            if (!headParticles.isPlaying && attached)
            {
                headParticles.Play();
            }

            Color col = renderer.color;
            col.a = Mathf.Lerp(col.a, 1, Time.deltaTime * 5f);
            renderer.color = col;
            
            // Also eases any color tint back to the color cached in Start.
            renderer.color = Color.Lerp(renderer.color, originalColor, Time.deltaTime * 10);
        }

        UpdateDropShadow();
    }

    void UpdateDropShadow()
    {
        // The ray starts at the head and points along +Z toward the Ground layer, and only the
        // shadow's Z is moved onto the hit point.
        if (Physics.Raycast(transform.position + Vector3.forward * collider.bounds.extents.y, Vector3.forward,out RaycastHit hit,1000f,LayerMask.GetMask("Ground")))
        {
            Vector3 dropPos = transform.position;
            dropPos.z = hit.point.z;
            dropShadow.transform.position = dropPos;
        }

        // Within 0.37 units of the shadow the head counts as grounded; debris and the impact sound
        // happen only on the frame it becomes grounded.
        if (Mathf.Abs(dropShadow.transform.position.z - transform.position.z) < 0.37f)
        {
            if (!grounded)
            {
                
                Instantiate(Resources.Load<GameObject>("P_DebrisShort"), transform.position, Quaternion.identity);
                RuntimeManager.PlayOneShot("event:/Player/HeadHitWall", transform.position);
                grounded = true;
            }
        }
        else
        {
            grounded = false;
        }
    }
    
    void FixedUpdate()
    {
    }
    
    #region ThrowStuffOff

    public void ThrowHead(Vector2 dir)
    {
        // Throws are ignored while a roll is still running.
        if (!rollingHead)
        {
            StartCoroutine(ThrowRoutine(dir));
        }
    }

    public void ChargeDie(Vector3 dir)
    {
        rigidbody.AddForce(-dir, ForceMode.Impulse);
    }

    IEnumerator ThrowRoutine(Vector2 dir)
    {
        // The layer changes first and the head leaves the player 0.1 s later.
        gameObject.layer = LayerMask.NameToLayer("PhysicsProjectile");
        yield return new WaitForSeconds(0.1f);
        if (!headParticles.isStopped)
        {
            headParticles.Stop(false, ParticleSystemStopBehavior.StopEmitting);

        }
        collider.enabled = true;
        attached = false;
        transform.parent = null;
        joint.connectedBody = null;
        joint.spring = 0f;
        rigidbody.useGravity = true;
        // Adds a push along -Z that grows with throw strength: a dir of length 1.5 gives 2.5, and
        // length 3 or more gives the full 5.
        rigidbody.velocity = (Vector3)dir - Vector3.forward * Mathf.Clamp01(dir.magnitude / 3) * 5f;
        timeSinceShot = 0;
        // Armed means hits will register in TriggerEvent until TriggerDice clears it.
        ArmDice();
    }


    void ArmDice()
    {
        armed = true;
    }
    #endregion

    public void AttachHead(GameObject parent)
    {
        // Reattaches by disabling the collider, parenting to the player and pulling the body
        // toward attachedOffset with a spring of 1000.
        EventManager.TriggerEvent(GlobalEvents.OnHeadPickup);
        attached = true;
        collider.enabled = false;
        transform.parent = parent.transform;
        rigidbody.useGravity = false;
        joint.connectedBody = parent.GetComponent<Rigidbody>();
        joint.connectedAnchor = attachedOffset;
        joint.spring = 1000;
        dieAnimator.StopSpinDie();

        // A reroll deferred by TriggerDice while detached happens here on pickup.
        if (reRollOnPickup)
        {
            reRollOnPickup = false;
            ReRoll();
        }
        // A small -Z impulse 0.2 s after pickup.
        Invoke(nameof(DelayedAttach), 0.2f);
    }

    public void DelayedAttach()
    {
        rigidbody.AddForce(Vector3.forward * -0.1f, ForceMode.Impulse);
    }

    public void ReRoll()
    {
        // A 0.5 s random roll; rollingHead stays true until FinishRoll runs and blocks throws
        // meanwhile.
        dieAnimator.RollDie(0.5f, -1);
        rollingHead = true;
    }

    /// <summary>
    /// Stores the side, reloads the player's bullets, swaps the effect group child for the new
    /// side's and resets the charge goal before showing the icon popup.
    /// </summary>
    private void FinishRoll(int result)
    {
        rollingHead = false;
        currentSide = result;
        player.ReloadBullets();

        if (currentEffectGroupInstance)
        {
            Destroy(currentEffectGroupInstance);
        }

        if (dieEffects[currentSide])
        {
            currentEffectGroupInstance = Instantiate(dieEffects[currentSide].gameObject, transform);
        }

        ResetCharge();
        StartCoroutine(dieAnimator.FinishRollRoutine(result, dieEffects));
    }

    private GameObject currentEffectGroupInstance;

    /// <summary>
    /// Spawns the push effect and knocks back every Enemy-tagged collider with a Movable within
    /// radius 3.
    /// </summary>
    public void TriggerStandardDice()
    {
        Instantiate(Resources.Load("P_DicePush"), transform.position, Quaternion.identity);
        Collider[] cols = Physics.OverlapSphere(transform.position, 3);
        foreach(Collider col in cols)
        {
            if (col.CompareTag("Enemy"))
            {
                if (col.GetComponent<Movable>())
                {
                    col.GetComponent<Movable>().ApplyKnockback(transform.position, 4f);
                }
            }
        }
    }
    
    /// <summary>
    /// Disarms and restores the Player layer on every call, but only fires an effect if charged.
    /// </summary>
    public void TriggerDice() {
        dieAnimator.StopSpinDie();
        gameObject.layer = LayerMask.NameToLayer("Player");
        armed = false;
        if (isCharged)
        {
            if (currentEffectGroupInstance)
            {
                // A side with an effect group triggers it; a side without one uses the standard
                // push.
                currentEffectGroupInstance.GetComponent<EffectGroup>().TriggerGroup(transform.position, gameObject);
            }
            else
            {
                TriggerStandardDice();
            }
            ResetCharge();
            isCharged = false;
            // The next roll happens at once if attached, otherwise it waits for pickup.
            if (attached)
            {
                ReRoll();
            }
            else
            {
                reRollOnPickup = true;
            }
        }
    }

    private bool reRollOnPickup;
    public float TimeSinceShot
    {
        get { return timeSinceShot; }
    }

    /// <summary>
    /// Nothing happens unless the head is thrown and armed.
    /// </summary>
    public void TriggerEvent(Collider collision) {
        if (!attached && armed) {
            if (collision.CompareTag("Enemy")) {
                RuntimeManager.PlayOneShot(headHitEvent,transform.position);
                // Damage equals the current side number.
                collision.GetComponent<IDamageable>().DealDamage(currentSide,gameObject,DamageType.Normal);
            }
            else
            {
                // Non-enemy hits are ignored in the first 0.25 s after a throw.
                if (timeSinceShot > 0.25f)
                {
                    RaycastHit hit;
                    // A wall only counts if a Default-layer ray along the velocity hits within one
                    // second of travel and the 2D angle between the surface normal and the
                    // velocity exceeds 100 degrees, meaning the head moves into the surface.
                    if (Physics.Raycast(collider.bounds.center, rigidbody.velocity, out hit, rigidbody.velocity.magnitude, LayerMask.GetMask("Default")) && Vector2.Angle(hit.normal, rigidbody.velocity) > 100)
                    {
                        print("HIT + " + Vector2.Angle(hit.normal, rigidbody.velocity));
                        RuntimeManager.PlayOneShot(headHitWallEvent,transform.position);
                    }
                    else
                    {
                        return;
                    }

                }
                else
                {
                    return;
                }
            }
            float speed = rigidbody.velocity.magnitude;
            rigidbody.velocity = Vector2.zero;
            // Bounce strength scales with speed up to 1: with bouncebackForce 1000, speed 0.5
            // gives an impulse of 500 toward the player, and any speed of 1 or more gives 1000.
            rigidbody.AddForce((player.transform.position - transform.position).normalized * bouncebackForce * Mathf.Clamp01(speed), ForceMode.Impulse);

        }
    }

    public void AddCharge(int amount)
    {
        Manager.ChargeBar.AddCharge(amount);
        charge += amount;

        // Once charge reaches chargeMax the head stays charged until ResetCharge or TriggerDice
        // clears it.
        if (charge >= chargeMax)
        {
            isCharged = true;
        }
    }

    public void ResetCharge()
    {
        // Sides without an effect group need 8 charge; others use their group's chargeReq.
        int maxVal = 8;
        if (dieEffects[currentSide])
        {
            maxVal = dieEffects[currentSide].chargeReq;
        }
            
        
        Manager.ChargeBar.ResetSlider();
        Manager.ChargeBar.SetSliderMax(maxVal);
        charge = 0;
        chargeMax = maxVal;
        isCharged = false;
    }

    public bool IsCharged
    {
        get { return isCharged; }
    }
    
}
