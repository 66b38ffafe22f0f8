/*
 * Drives a shed boss segment that wanders the arena on its own. It starts in a random direction,
 * reapplies its velocity every frame, bounces off walls found by a forward raycast and reverses
 * when it touches the player, while the physics and late updates keep it flat on the XY plane.
 * Hits only send it away from the attacker, and it disappears through kill, which Boss_1 calls on
 * every tracked loose segment when the boss dies.
 */
using Random = UnityEngine.Random;
using UnityEngine;

public class Boss_1_segment_loose_script : MonoBehaviour, IMovable, IDamageable
{
	float bounceTime = .1f;

	public int nuberOfBounces;
	public float speed;
	public float bouncelenght;
	public LayerMask layermask;

	private Rigidbody rb;
	private Vector3 moveDirection;
	private float currBounceTime;

	public float changeDirrTime;
	private float currDirrTIme;
	public GameObject deathParticles;

	//Check stuck variabels
	private float lastPossX;
	private float lastPossY;


	void Start()
	{
		rb = GetComponent<Rigidbody>();
		// Components lie in [-1, 1] and are normalized on use, so only the direction matters;
		// speed sets the actual magnitude.
		moveDirection = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
		rb.velocity = moveDirection.normalized * speed;
	}

	private void Update()
	{
		currBounceTime -= Time.deltaTime;
		
		move();
		
		Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.right)*.75f);
		
		checkChangeDirr();
	}
	protected void FixedUpdate()
	{
		// Clamps z to 0 and strips X and Y rotation after physics and again after animation, so
		// collisions cannot tip the sprite out of the 2D plane.
		transform.position = new Vector3(transform.position.x, transform.position.y, 0);
		transform.rotation = Quaternion.Euler(0,0,transform.rotation.eulerAngles.z);
	}
	protected void LateUpdate()
	{
		transform.position = new Vector3(transform.position.x, transform.position.y, 0);
		transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);
	}

	void checkChangeDirr()
	{
		RaycastHit hit;
		// Casts along transform.right, which move keeps aligned with moveDirection, and mirrors
		// the direction off the hit normal.
		if (Physics.Raycast(transform.position, transform.right, out hit, bouncelenght, layermask, QueryTriggerInteraction.Ignore))
		{
			print(hit.collider.gameObject.layer);
			if (Vector3.Distance(hit.point, transform.position) < bouncelenght)
			{
				moveDirection = Vector3.Reflect(moveDirection, hit.normal);
			}
		}
	}

	void OnCollisionEnter(Collision collision) //Game object collision, "If I hit the player, change directoin"
	{
		if (collision.gameObject.tag == "Player")
		{
			moveDirection = new Vector3(moveDirection.x * -1f, moveDirection.y * -1f, 0f);
			rb.velocity = (moveDirection.normalized * speed);
		}
	}

	#region Movement
	private void move()
	{
		rb.velocity = moveDirection.normalized * speed; //Sets the velocity of the segment 

		// Normalizing again before scaling keeps the speed fixed; a zero moveDirection leaves
		// velocity at zero.
		rb.velocity = rb.velocity.normalized * speed;
		if (moveDirection != Vector3.zero)
		{
			float angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}
	}

	private void CheckStuck()
	{
		currDirrTIme = -Time.deltaTime;
		if (currDirrTIme < 0)
		{
			if (transform.position.x == lastPossX || transform.position.y == lastPossY) //Check if the segment is stuck in the wall
			{
				moveDirection = new Vector3(moveDirection.x * -1f, moveDirection.y * -1f);
			}
			lastPossX = transform.position.x;
			lastPossY = transform.position.y;
			currDirrTIme = changeDirrTime;
		}
	}

	#endregion
	public void kill()
	{
		Instantiate(deathParticles, transform.position, deathParticles.transform.rotation);
		Destroy(gameObject);
	}

	public void ApplyKnockback(Vector3 origin, float force)
	{
	}

	public void ApplyDoT(Color color)
	{
	}

	public void DealDamage(int amount, GameObject instigator, DamageType damageType)
	{
		// Points the segment away from the attacker; move normalizes the vector, so its length has
		// no effect.
		moveDirection = transform.position - instigator.transform.position;
	}
	public void SetInvulnerable(bool value)
	{
	}
	public bool GetInvulnerable()
	{
		return false;
	}
	public float GetDoT()
	{
		return 0;
	}
}
