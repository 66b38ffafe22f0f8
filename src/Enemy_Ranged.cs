/*
 * Ranged enemy that walks toward the player on a NavMesh until within shootRange, and fires
 * projectiles timed by its shoot animation. Update handles movement and starts a shot once the
 * randomised cooldown has passed. The animation event handler then calls Shoot with index 1 to
 * spawn the bullet and index 2 to end the shot. ActivateEnemy must be called before it notices the
 * player.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;

public class Enemy_Ranged : MonoBehaviour, IEnemy {
	public GameObject deathParticles;
	public GameObject bullet;
	public float shootCDMax = 2f;
	public float shootCDMin = 1.0f;
	/// <summary>
	/// Only a starting value; it is re-rolled between shootCDMin and shootCDMax each time a shot
	/// begins.
	/// </summary>
	private float currentShootCooldownMax = 0.5f;

	public float aggroRange;
	public float shootRange;
	private bool canMove = true;
	public float speed;
	private float shootCooldownElapsed;
	public Vector3 shootOffset;

	private Player player;
	private bool foundPlayer = false;
	private bool inShootingRange;
	private Rigidbody rigidbody;
	private Animator animator;
	private SpriteRenderer renderer;
	private bool shooting;
	private bool facingRight;
	private NavMeshAgent navAgent;

	private bool activated = false;

	private OnEnemyDeath onDeath;

	// Audio
	[Header("Audio")]
	[EventRef] public string deathEvent;
	[EventRef] public string shootEvent;

	private ParticleSystem.EmissionModule debrisParticles;

	private Damageable stats;

	public EnemyType EnemyType => EnemyType.Ranged;

	void Start() {
		renderer = GetComponentInChildren<SpriteRenderer>();
		rigidbody = GetComponent<Rigidbody>();
		animator = GetComponentInChildren<Animator>();
		player = Manager.GetPlayer;
		navAgent = GetComponent<NavMeshAgent>();
		navAgent.updateUpAxis = false;
		navAgent.updateRotation = false;
		navAgent.speed = speed;
		transform.rotation = Quaternion.Euler(-90, 0, 0);

		// With the defaults, 2 is already past the 0.5 threshold, so the first shot starts as soon
		// as the player is found.
		shootCooldownElapsed = shootCDMax;

		// Spawns the P_Debris prefab as a child and keeps only its emission module, which Update
		// switches on while the rigidbody moves faster than 5.
		debrisParticles = Instantiate(Resources.Load<GameObject>("P_Debris"), transform.position, Quaternion.identity, transform).GetComponent<ParticleSystem>().emission;

		GetComponentInChildren<Enemy_AnimationEventHandler>().onAnimationFinished += Shoot;
	}

	void Update() {
		if (Vector2.Distance(player.transform.position, transform.position) < aggroRange && activated) {
			foundPlayer = true;
		}

		if (foundPlayer) {
			if (Vector2.Distance(player.transform.position, transform.position) < shootRange) {
				inShootingRange = true;
				canMove = false;
				if (!shooting) {
					animator.Play("Idle");
				}
			} else {
				canMove = true;
				inShootingRange = false;
			}

			if (canMove && !shooting) {
				animator.Play("Walk");
                if (navAgent.isOnNavMesh)
                {
					// Moves the destination a quarter unit toward the player each frame, so the
					// agent approaches in short steps.
					navAgent.SetDestination((player.transform.position - transform.position).normalized * 0.25f + transform.position);
				}

			}

			// Starting a shot is not gated by range, so the enemy can stop and shoot while still
			// approaching; pointing the destination at its own position halts the agent.
			if (!shooting && shootCooldownElapsed > currentShootCooldownMax) {
				canMove = false;
				shooting = true;
				animator.Play("Shoot");
				if (navAgent.isOnNavMesh) {
					navAgent.SetDestination(transform.position);
				}

				currentShootCooldownMax = Random.Range(shootCDMin, shootCDMax);
			}

			shootCooldownElapsed += Time.deltaTime;

			// facingRight starts false, so the inspector shootOffset is the left-facing offset;
			// its x is mirrored on each facing change to follow the sprite flip.
			if ((player.transform.position - transform.position).x < 0) {
				if (facingRight == true) {
					shootOffset.x = -shootOffset.x;
					facingRight = false;
					renderer.flipX = false;
				}
			} else if (facingRight == false) {
				shootOffset.x = -shootOffset.x;
				facingRight = true;
				renderer.flipX = true;
			}
		} else {
			canMove = true;
		}

		if (rigidbody.velocity.magnitude > 5)
		{
			debrisParticles.enabled = true;
		}
		else
		{
			debrisParticles.enabled = false;
		}
	}

	public void AddToRoom(OnEnemyDeath onDeath) {
		this.onDeath = onDeath;
	}

	public void Kill() {
		if (deathParticles) {
			Instantiate(deathParticles, transform.position, deathParticles.transform.rotation);
		}

		if (onDeath != null) {
			onDeath();
		}

		RuntimeManager.PlayOneShot(deathEvent, transform.position);

		PlayerPrefs.SetInt("Kills", PlayerPrefs.GetInt("Kills") + 1);
		PlayerPrefs.Save();

		Destroy(gameObject);
	}


	//spawns a projectile
	public void Shoot(int receivedIndex) {
		// Index 1 spawns a bullet at the offset, aimed along the unit vector to the player, and
		// also passes the enemy's velocity and the raw offset; index 2 ends the shot; any other
		// index is ignored.
		switch (receivedIndex) {
			case 1:
				RuntimeManager.PlayOneShot(shootEvent, transform.position);

				Vector3 toPlayer = player.transform.position - transform.position;

				Projectile projectile = Instantiate(bullet, transform.position + shootOffset, Quaternion.identity).GetComponent<Projectile>();
				projectile.InitProjectile(1, DamageSource.hostile, toPlayer.normalized, rigidbody.velocity, null, toPlayer);
				break;

			case 2:
				ShootFinished();
				break;
            default:
                break;
        }
	}

	public void ShootFinished() {
		shootCooldownElapsed = 0;
		canMove = true;
		shooting = false;
	}

	public void ActivateEnemy()
	{
		activated = true;
	}
}
