/*
 * Burrowing melee enemy that wanders on a NavMesh until it finds the player, either by coming
 * within aggroRange after ActivateEnemy or by taking damage. Once it has found the player it
 * chases or circles the player. When its attack timer runs out it replays "Detect". Animation
 * events routed through Enemy_AnimationEventHandler then call HideAndAttack: index 0 dives, 1
 * hides the enemy and starts AttackRoutine, and 2 is the damage frame. AttackRoutine moves the
 * enemy next to the player, restores it and schedules the next attack. Kill disables the enemy and
 * starts DelayedKill, which reports the death and removes the object.
 */
using FMODUnity;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Enemy_Tack : MonoBehaviour, IEnemy
{
    [Header("Movement")]
    public float aggroRange = 9;
    public float aboveGroundSpeed = 5;
    public float undergroundSpeed = 12;
    public float wanderRadius = 0.1f;
    /// <summary>
    /// Once the player is found, the enemy heads straight for the player when farther than this,
    /// and otherwise for a point about this far away on its own side.
    /// </summary>
    public float wanderAlertRadius = 4;

    [Header("Timers")]
    public float timeBeforeAttack = 0.5f;
    public float timeFromDiveToAttack = 1.0f;
    /// <summary>
    /// Added as a random ± range to timeFromDiveToAttack, so 1.0 ± 0.2 gives a wait of 0.8 to 1.2
    /// s.
    /// </summary>
    public float timeFromDiveToAttackRandomOffset = 0.2f;
    public float timeUntilNextAttack = 4f;
    public float timeUntilNextAttackRandomOffset = 1f;

    [Header("Attack")]
    public float attackRadius = 0.4f;
    /// <summary>
    /// Radius of the random circle around the player where the enemy reappears.
    /// </summary>
    public float attackMaxDistanceFromPlayer = 0.2f;

    public GameObject deathParticles;
    public LayerMask collisionMask;

    [Header("Audio"), EventRef]
    public string deathEvent;
    [EventRef]
    public string detectEvent;
    [EventRef]
    public string prepareEvent;

    private Transform player;
    private Rigidbody rigidbody;
    private NavMeshAgent navAgent;
    private BoxCollider collider;
    private Animator animator;
    private Movable movableComponent;
    private SpriteColorAnimator spriteAnimator;
    private ParticleSystem.EmissionModule debrisParticles;
    private OnEnemyDeath onDeath;

    private bool foundPlayer;
    private bool activated;
    /// <summary>
    /// Starts at 0, so the first frame after the player is found already drives it negative and
    /// begins the attack sequence.
    /// </summary>
    private float currentTimeUntilNextAttack;

    // Speed multiplier (smoothly increase speed from 0 to X on detect)
    private float currentSpeedMultiplier;

    /// <summary>
    /// A point up to 0.5 units away, added to the player's position only for the aggro distance
    /// check, so each enemy's trigger distance varies slightly.
    /// </summary>
    private Vector3 randomOffset;
    private bool hideSprites;
    private Color baseColor;
    private Color shadowBaseColor;
    /// <summary>
    /// Set by the dive event and cleared at the end of AttackRoutine. While it is true, Update
    /// skips the timer, speed and navigation.
    /// </summary>
    private bool isUnderground;
    /// <summary>
    /// Depth captured at Start and restored after the teleport in AttackRoutine, so the enemy does
    /// not take the player's z.
    /// </summary>
    private float zPos;

    private void Start()
    {
        player = Manager.GetPlayer.transform;
        movableComponent = GetComponent<Movable>();
        animator = GetComponentInChildren<Animator>();
        rigidbody = GetComponent<Rigidbody>();
        collider = GetComponent<BoxCollider>();

        navAgent = GetComponent<NavMeshAgent>();
        spriteAnimator = GetComponent<SpriteColorAnimator>();
        // The agent neither rotates the transform nor aligns its up axis; instead the transform is
        // fixed at -90° about X.
        navAgent.updateUpAxis = false;
        navAgent.updateRotation = false;
        navAgent.speed = aboveGroundSpeed;
        transform.rotation = Quaternion.Euler(-90, 0, 0);
        randomOffset = Random.insideUnitCircle * 0.5f;
        zPos = transform.position.z;

        // Animation events from the child animator reach HideAndAttack, and damage reaches
        // OnTakeDamage. Start throws if either component is absent.
        GetComponentInChildren<Enemy_AnimationEventHandler>().onAnimationFinished += HideAndAttack;
        GetComponent<Damageable>().onTakeDamage += OnTakeDamage;
    }

    /// <summary>
    /// Damage counts as detection even before activation or outside aggroRange. The Detect
    /// animation and sound play only on the first detection.
    /// </summary>
    void OnTakeDamage(int amount)
    {
        if (!foundPlayer)
        {
            animator.Play("Detect");
            RuntimeManager.PlayOneShot(detectEvent, transform.position);
        }
        foundPlayer = true;
    }

    private void Update()
    {
        // Check if player is close enough to be discovered
        if (Vector2.Distance(player.position + randomOffset, transform.position) < aggroRange && activated)
        {
            if (!foundPlayer)
            {
                animator.Play("Detect");
                RuntimeManager.PlayOneShot(detectEvent, transform.position);
            }
            foundPlayer = true;
        }

        if (!isUnderground)
        {
            //If time until next attack is 0, attack
            currentTimeUntilNextAttack -= Time.deltaTime;
            // Replaying "Detect" every frame while the timer is negative keeps it restarted until
            // its event dives the enemy; its sound plays as it starts.
            if (currentTimeUntilNextAttack < 0 && foundPlayer)
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Detect"))
                    RuntimeManager.PlayOneShot(detectEvent, transform.position);
                animator.Play("Detect");
            }

            // Update speed increase when detected player
            currentSpeedMultiplier = Mathf.Clamp01(currentSpeedMultiplier + Time.deltaTime);

            Vector2 dir = (player.position - transform.position).normalized;

            //Check if knocked back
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
                // When the player has not been found, the target is a random point within
                // wanderRadius (0.1) of the enemy, giving a small jitter.
                Vector3 destination = transform.position + (Vector3)Random.insideUnitCircle * wanderRadius;
                if (foundPlayer)
                {
                    Vector3 offset = (transform.position - player.position).normalized * wanderAlertRadius;
                    // Example with wanderAlertRadius 4: if the player is 6 units away, the target
                    // is the player. If the player is 3 units away, the target is 4 units from the
                    // player toward the enemy, plus a random point in a unit circle, so the enemy
                    // hovers at about that range.
                    destination = Vector2.Distance(player.position, transform.position) > wanderAlertRadius ? player.position : player.position + offset + (Vector3)Random.insideUnitCircle;
                }

                navAgent.speed = aboveGroundSpeed * currentSpeedMultiplier;
                if (navAgent.isOnNavMesh)
                {
                    navAgent.SetDestination(destination);
                }
            }
        }
    }

    public void HideAndAttack(int receivedAnimationIndex)
    {
        // Index 0 dives, 1 hides and starts the attack, 2 applies damage; any other value is
        // ignored.
        switch (receivedAnimationIndex)
        {
            case 0:
                //Dive
                isUnderground = true;
                // Targeting its own position halts the agent. From this point Update stops
                // steering because isUnderground is set.
                navAgent.SetDestination(transform.position);
                break;
            case 1:
                //Attack
                spriteAnimator.hideSprites = true;
                collider.enabled = false;
                navAgent.enabled = false;

                StartCoroutine("AttackRoutine");
                break;
            case 2:
                //Damage frame
                Collider[] colliders = Physics.OverlapCapsule(transform.position, transform.position - Vector3.forward, attackRadius);

                foreach (Collider collider in colliders)
                {
                    if (collider.CompareTag("Player"))
                    {
                        collider.GetComponent<IDamageable>().DealDamage(1, gameObject, DamageType.Normal);
                    }
                }
                break;
            default:
                break;
        }
    }

    IEnumerator AttackRoutine()
    {
        float rand = Random.Range(-timeFromDiveToAttackRandomOffset, timeFromDiveToAttackRandomOffset);
        yield return new WaitForSeconds(timeFromDiveToAttack + rand);

        // Reappears at a random point within attackMaxDistanceFromPlayer of the player, then the
        // stored depth replaces the player's z.
        transform.position = player.transform.position + (Vector3)Random.insideUnitCircle * attackMaxDistanceFromPlayer;
        transform.position = new Vector3(transform.position.x, transform.position.y, zPos);

        // The prepare sound plays only when an event path is set.
        if (prepareEvent.Length > 0) { RuntimeManager.PlayOneShot(prepareEvent); }
        animator.Play("Prepare");
        Manager.SpawnParticlesAtLocation("TackPrepare", transform.position);
        spriteAnimator.hideSprites = false;
        yield return new WaitForSeconds(timeBeforeAttack);

        //Attack animation
        animator.Play("Attack");

        //Jump beginning
        yield return new WaitForSeconds(0.5f);

        //Reset colliders and nav mesh
        collider.enabled = true;
        navAgent.enabled = true;

        //Reset hide from camera
        isUnderground = false;

        //Set next attack time
        currentTimeUntilNextAttack = timeUntilNextAttack + Random.Range(-timeUntilNextAttackRandomOffset, timeUntilNextAttackRandomOffset);
        currentSpeedMultiplier = 0f;
    }

    public EnemyType EnemyType
    {
        get
        {
            // Always reports Melee.
            return EnemyType.Melee;
        }
    }

    IEnumerator DelayedKill(float delay)
    {
        // Waits a random time between 10% and 100% of delay; Kill's 0.1 gives 0.01 to 0.1 s.
        yield return new WaitForSeconds(Random.Range(delay * 0.1f, delay));
        if (deathParticles)
        {
            Instantiate(deathParticles, transform.position, deathParticles.transform.rotation);
        }
        RuntimeManager.PlayOneShot(deathEvent, transform.position);
        if (onDeath != null)
        {
            onDeath.Invoke();
        }
        // Persisted kill counter, which Manager.Awake resets to 0.
        PlayerPrefs.SetInt("Kills", PlayerPrefs.GetInt("Kills") + 1);
        PlayerPrefs.Save();
        Destroy(gameObject);
    }

    public void Kill()
    {
        // Zeroing aggroRange and disabling the collider stop any new detection or hits while the
        // death is pending.
        aggroRange = 0;
        foundPlayer = false;
        GetComponent<Collider>().enabled = false;
        StartCoroutine(DelayedKill(0.1f));
    }

    /// <summary>
    /// Stores the callback that DelayedKill invokes once the enemy dies.
    /// </summary>
    public void AddToRoom(OnEnemyDeath onDeath)
    {
        this.onDeath = onDeath;
    }

    /// <summary>
    /// Enables the proximity check in Update; damage can trigger detection without it.
    /// </summary>
    public void ActivateEnemy()
    {
        activated = true;
    }
}
