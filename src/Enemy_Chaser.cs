/*
 * Controls a melee enemy that waits until its room activates it, notices the player within aggro
 * range and then chases with a NavMeshAgent. Before detection it is invulnerable and its drop
 * shadow is hidden; detection plays an animation and sound, lifts invulnerability and starts a
 * speed ramp. Knockback from the Movable component hands movement back to physics by disabling the
 * agent. Kill freezes and disables it, then a short coroutine plays effects, notifies the room,
 * counts the kill in PlayerPrefs and destroys it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;
using FMODUnity;

public class Enemy_Chaser : MonoBehaviour, IEnemy
{
    public float aggroRange = 9;
    public float speed = 10;
    public GameObject deathParticles;
    public LayerMask collisionMask;

    [Header("Audio")]
    [EventRef]
    public string deathEvent;
    [EventRef]
    public string detectEvent;

    private Transform player;
    new private Rigidbody rigidbody;
    private NavMeshAgent navAgent;
    private SpriteRenderer renderer;
    private SpriteRenderer dropShadow;
    
    private OnEnemyDeath onDeath;
    
    private bool activated;
    private bool foundPlayer;

    /// <summary>
    /// Setting Speed also writes the agent's speed, so Kill stops the agent at once.
    /// </summary>
    private float Speed
    {
        get => speed;
        set
        {
            navAgent.speed = value;
            speed = value;
        }
    }

    private float currentSpeedMultiplier;
    private Vector3 lastPos;
    private Vector3 randomOffset;

    private ParticleSystem.EmissionModule debrisParticles;

    private Movable movableComponent;

    void Start()
    {
        player = Manager.GetPlayer.transform;
        movableComponent = GetComponent<Movable>();
        renderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        dropShadow = transform.Find("DropShadow").GetComponent<SpriteRenderer>();
        dropShadow.color = Color.clear;
        
        rigidbody = GetComponent<Rigidbody>();
        navAgent = GetComponent<NavMeshAgent>();

        // Agent axis and rotation updates are off so pathing does not reorient the sprite; the
        // object is instead fixed at -90 degrees about X.
        navAgent.updateUpAxis = false;
        navAgent.updateRotation = false;

        navAgent.speed = speed;
        transform.rotation = Quaternion.Euler(-90,0,0);

        // A random point within one unit of the player is used for the range check, so identically
        // placed enemies do not all react at the same distance.
        randomOffset = Random.insideUnitCircle;
        debrisParticles = Instantiate(Resources.Load<GameObject>("P_Debris"), transform.position, Quaternion.identity, transform).GetComponent<ParticleSystem>().emission;
        GetComponent<IDamageable>().SetInvulnerable(true);
    }

    private void Update()
    {
        // Vector2.Distance ignores z. Both activation through ActivateEnemy and range are needed,
        // and once foundPlayer is set only Kill clears it.
        if(Vector2.Distance((player.position + randomOffset), transform.position) < aggroRange && activated)
        {
            if(!foundPlayer)
            {
                GetComponent<IDamageable>().SetInvulnerable(false);
                GetComponentInChildren<Animator>().Play("Detect");
                RuntimeManager.PlayOneShot(detectEvent, transform.position);
            }
            foundPlayer = true;
        }
        
        
        if (foundPlayer)
        {
            // Ramps from zero to full speed over one second after detection.
            currentSpeedMultiplier = Mathf.Clamp01(currentSpeedMultiplier + Time.deltaTime);
            
            //if the player is towards left of screen set sprite renderer to flip, else set it back to normal
            if ((player.position - transform.position).x < 0)
            {
                renderer.flipX = false;
            }
            else
            {
                renderer.flipX = true;
            }
            
            Vector2 lookDir = (player.position - transform.position).normalized;

            // While knocked back the agent is disabled so pathing does not override the physics
            // push.
            if (movableComponent.IsKnockedBack)
            {
                navAgent.enabled = false;
            }
            else
            {
                navAgent.enabled = true;
            }
            
            if (navAgent.enabled)
            {
                navAgent.speed = speed * currentSpeedMultiplier;
                
                if (navAgent.isOnNavMesh)
                {
                    // SetDestination is called only while the agent stands on a NavMesh.
                    navAgent.SetDestination(player.transform.position);
                }
            }
        }

        // Debris particles show only while the rigidbody moves faster than 5 units per second,
        // such as during knockback.
        if (rigidbody.velocity.magnitude > 5)
        {
            debrisParticles.enabled = true;
        }
        else
        {
            debrisParticles.enabled = false;
        }


        if (foundPlayer)
        {
            dropShadow.color = Color.Lerp(dropShadow.color, Color.black, Time.deltaTime * 10);
        }
    }
    
    public EnemyType EnemyType { get => EnemyType.Melee; }
    
    private IEnumerator DelayedKill(float delay)
    {
        // Waits a random time between 10% and 100% of the delay; Kill passes 0.1, giving 0.01 to
        // 0.1 seconds.
        yield return new WaitForSeconds(Random.Range(delay * .1f, delay));
        Instantiate(deathParticles, transform.position, deathParticles.transform.rotation);
        RuntimeManager.PlayOneShot(deathEvent, transform.position);
        
        onDeath?.Invoke();
        // GetInt returns 0 for a missing key, so the first kill stores 1; Boss_1 reads this total
        // for its end screen.
        PlayerPrefs.SetInt("Kills", PlayerPrefs.GetInt("Kills") + 1);
        PlayerPrefs.Save();
        
        Destroy(gameObject);
    }

    public void Kill()
    {
        Speed = 0;
        // A zero range and a cleared foundPlayer stop Update from detecting or chasing again
        // during the delay.
        aggroRange = 0;
        foundPlayer = false;
        GetComponent<Collider>().enabled = false;
        StartCoroutine(DelayedKill(0.1f));
    }

    public void AddToRoom(OnEnemyDeath onDeath)
    {
        this.onDeath = onDeath;
    }

    public void ActivateEnemy()
    {
        activated = true;
    }
}
