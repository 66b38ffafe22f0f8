/*
 * Runs the first boss, a snake made of a head, a chain of body segments and a die at the tail. A
 * coroutine started in Start spawns the pieces one by one and fills the segments list in the order
 * head, body, die. It then sets health and finally sets bossActive, which Update and FixedUpdate
 * need before they touch bossHead. While active, the head picks random directions and reflects off
 * walls and the player, and each later segment is pulled toward the one ahead of it. Hits through
 * DealDamage shed body segments as loose segments, and when total health runs out Kill starts a
 * death coroutine that ends the run with a summary screen.
 */
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class Boss_1 : MonoBehaviour, IDamageable, IMovable
{
	/// <summary>
	/// Hits a body segment absorbs before it is shed; totalHealth is numberOfSegments times this,
	/// and currentSegmentHealth counts down within the current segment.
	/// </summary>
	[Header("Stats")] public int segmentHealth;
	public int currentSegmentHealth;
	public float speed;
	public float rotateSpeed;
	public int numberOfSegments;
	public float turnSpeed = 5; //how quickly the head of the snake turns towards the direcition is is moving. Change

	[Header("Timers & Distance")] public float collisionRaycastLength;
	public float changeDirectionTime;
	public float segmentLerpDistance;
	public float lerpSpeed;
	public float wakeUpTime;
	public LayerMask layermask;

	[Header("Prefabs")] public GameObject segmentPrefab;
	public GameObject headPrefab;
	public GameObject diePrefab;
	public GameObject looseSegment;
	public List<Sprite> dieSides = new List<Sprite>();
	public GameObject deathParticles;
	public GameObject spawnParticles;
	public GameObject headSpawnParticles;
    private OnEnemyDeath onDeath;

    [Header("Audio")]
    [FMODUnity.EventRef]
    public string deathEvent;

	private int totalHealth;
	private float pastX;
	private float pastY;
	/// <summary>
	/// Each counted hit opens a window of this many seconds in which DealDamage ignores further
	/// hits; the time left starts at zero, so the first hit is not blocked by it.
	/// </summary>
	private float invulnerabiltyTimeMax = .2f;
	private float invulnerabiltyTimeLeft;

	/// <summary>
	/// Ordered chain: index 0 is the head, the last entry is the die, and everything in between is
	/// body; several methods index from the end and rely on this order.
	/// </summary>
	private List<GameObject> segments = new List<GameObject>();
	private List<GameObject> looseSegments = new List<GameObject>();

	private Vector2 currentDirection;
	private float timeUntilChangeDirection;

	private Boss_1_segment_loose_script looseSegmentScript;
	private GameObject bossHead;

	[HideInInspector] public bool bossActive = false;

	void Start()
	{
		StartCoroutine(SpawnBossRoutine());
	}

	private void Update()
	{
		// bossHead is only assigned near the end of the spawn coroutine, just before bossActive
		// becomes true, so this guard keeps the code below from using it early.
		if (!bossActive)
			return;

		// wakeUpTime only starts counting down once the boss is active, so the head and body stay
		// still for that many seconds after the intro.
		if (wakeUpTime < 0)
		{
			MoveHeadUpdate();
			SegmentUpdate();
		}

		ChangeDieSide();
		wakeUpTime -= Time.deltaTime;
		invulnerabiltyTimeLeft -= Time.deltaTime;

		Debug.DrawRay(bossHead.transform.position, bossHead.transform.TransformDirection(Vector3.right) * 50);
		WallCollision();
	}

	protected void FixedUpdate()
	{
		if (bossActive)
		{
			bossHead.transform.position =
				new Vector3(bossHead.transform.position.x, bossHead.transform.position.y, 0);
			CheckStuckInWall();
		}
	}

	public void WallCollision()
	{
		RaycastHit hit;
		// currentDirection is a Vector2, so the ray runs in the XY plane; a hit mirrors the
		// direction off the wall's normal, e.g. moving (1, 0.5) into a wall with normal (-1, 0)
		// becomes (-1, 0.5).
		if (Physics.Raycast(bossHead.transform.position, currentDirection, out hit, collisionRaycastLength, layermask, QueryTriggerInteraction.Ignore))
		{
			if (Vector3.Distance(hit.point, bossHead.transform.position) < collisionRaycastLength)
			{
				currentDirection = Vector3.Reflect(currentDirection, hit.normal);
			}
		}
	}

	public void SegmentUpdate()
	{
		// Starts at 1 because the head leads; each segment, including the die at the end, is
		// placed relative to the one before it, which was already moved this frame.
		for (int i = 1; i < segments.Count; i++)
		{
			var renderer = segments[i].GetComponent<SpriteRenderer>();
			// Gradually fades the hit tint set in DealDamage back to white.
			renderer.color = Color.Lerp(renderer.color, Color.white, Time.deltaTime * 4);

			var currentSegment = segments[i];
			var previousSegment = segments[i - 1];

			var currentPosition = currentSegment.transform.position;
			var previousPosition = previousSegment.transform.position;

			currentPosition.z = 0;
			previousPosition.z = 0;
			// With a fixed t, this interpolates from the previous segment's position toward this
			// one's: t of 0 would snap onto the segment ahead and 1 would leave it in place, so
			// segmentLerpDistance sets how tightly the chain follows.
			currentSegment.transform.position = Vector3.Slerp(previousPosition, currentPosition, segmentLerpDistance);
		}
	}

	private void CheckStuckInWall()
	{
		// A head that has not moved along x or y since the last physics step is taken as stalled:
		// the direction is reversed and halved.
		if (pastX == bossHead.transform.position.x || pastY == bossHead.transform.position.y) //Check if the head is stuck in the wall
		{
			// The halving does not slow the head, because MoveHeadUpdate normalizes the direction
			// before applying speed; only the reversal changes its motion.
			currentDirection = new Vector3(currentDirection.x * -.5f, currentDirection.y * -.5f);
		}

		// Saved for the comparison in the next physics step.
		pastX = bossHead.transform.position.x;
		pastY = bossHead.transform.position.y;
	}

	#region Movement

	public void MoveHeadUpdate()
	{
		timeUntilChangeDirection -= Time.deltaTime;
		// Picks a fresh random direction every changeDirectionTime seconds; the timer starts at
		// zero, so the first frame of movement already picks one.
		if (timeUntilChangeDirection < 0) //Move the head
		{
			ChangeDirection();
			timeUntilChangeDirection = changeDirectionTime;
		}

		// Velocity is reset every frame, so a direction changed by WallCollision, CheckStuckInWall
		// or HeadCollision takes effect on the next frame at full speed.
		bossHead.GetComponent<Rigidbody>().velocity = (currentDirection.normalized * speed); //Sets the velocity of the head 

		if (currentDirection != Vector2.zero)
		{
			float angle = Mathf.Atan2(currentDirection.y, currentDirection.x) * Mathf.Rad2Deg;
			// Turns the head gradually toward the travel angle; for a direction of (0, 1) the
			// target is 90 degrees about Z.
			bossHead.GetComponent<Rigidbody>().rotation = Quaternion.Lerp(bossHead.transform.rotation,
				Quaternion.AngleAxis(angle, Vector3.forward),
				Time.deltaTime * turnSpeed); //sets the rotation of the head to be the direction is is moving
		}
	}

	#endregion


	private IEnumerator SpawnBossRoutine()
	{
		Manager.GetCamera.TimedLook(2.5f, transform.position, 7.5f);

		// The head is created at the spawner with a -90 degree turn about Z and starts at zero
		// scale.
		var head = Instantiate(headPrefab, transform.position, transform.rotation * Quaternion.Euler(0, 0, -90));

		head.transform.localScale = Vector3.zero;
		Instantiate(headSpawnParticles, head.transform.position, headSpawnParticles.transform.rotation);
		yield return new WaitForSeconds(1f);

		head.transform.SetParent(transform);
		segments.Add(head);

		for (int i = 0; i < numberOfSegments; i++)
		{
			// Places body segments on a widening arc: i * 200 / numberOfSegments is integer
			// division, so with 4 segments the angles are 0, 50, 100 and 150 degrees at radii 1,
			// 1.25, 1.5 and 1.75 units.
			var offset = Quaternion.Euler(0, 0, i * 200 / numberOfSegments) *
			             (Vector3.right * 1 + Vector3.right * (i) * .25f);

			var segment = Instantiate(segmentPrefab, transform.position + offset, transform.rotation);
			segment.transform.SetParent(transform);
			segments.Add(segment);


			Instantiate(spawnParticles, segment.transform.position, spawnParticles.transform.rotation);
			yield return new WaitForSeconds(.1f);
		}

		yield return new WaitForSeconds(0.3f);

		// The die goes one unit below the last body segment and is added last, making it the tail
		// entry that ChangeDieSide and DealDamage address by index.
		var die = Instantiate(diePrefab, segments[segments.Count - 1].transform.position + Vector3.down, transform.rotation);
		die.transform.SetParent(transform);
		segments.Add(die);
		Instantiate(spawnParticles, die.transform.position, spawnParticles.transform.rotation);

		yield return new WaitForSeconds(.1f);

		Instantiate(spawnParticles, die.transform.position, spawnParticles.transform.rotation);

		bossHead = segments[0];

		// Example: 3 segments of 4 health give 12 hits in total, with a segment shed on every 4th
		// hit.
		totalHealth = numberOfSegments * segmentHealth;
		currentSegmentHealth = segmentHealth;
		
		Manager.ShowTextOnScreen(5f, new Vector3(Screen.width/2, Screen.height/4), "THE DIESECTOR", 200);
		Manager.GetCamera.TimedLook(5f, head.transform.position, 2.5f);

		yield return new WaitForSeconds(5f);
		bossHead.GetComponent<Animator>().Play("Idle");
		head.GetComponent<Boss_1_head>().Init();
		bossActive = true;
	}

	private void ChangeDirection()
	{
		currentDirection = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
	}

	public void HeadCollision(Collision collision) //Game object collision, "If I hit the player, knock it back and change directoin"
	{
		if (collision.gameObject.tag == "Player")
		{
			currentDirection = new Vector3(currentDirection.x * -1f, currentDirection.y * -1f, 0f);
			bossHead.GetComponent<Rigidbody>().velocity = (currentDirection.normalized * speed);
		}
	}

	void ChangeDieSide()
	{
		// Body segments left minus one; with 5 body segments Count is 7, and the die shows
		// dieSides[4] if the list has more than 4 sprites, otherwise dieSides[0], which is also
		// used once one body segment or none is left.
		int segsleft = segments.Count - 3;
		if (segsleft < dieSides.Count && segsleft > 0)
		{
			segments[segments.Count - 1].GetComponent<SpriteRenderer>().sprite = dieSides[segsleft];
		}
		else
		{
			segments[segments.Count - 1].GetComponent<SpriteRenderer>().sprite = dieSides[0];
		}
	}

	public void DealDamage(int amount, GameObject instigator, DamageType damageType)
	{
		// Each accepted hit costs exactly one point whatever amount is passed, and hits landing
		// within 0.2 seconds of the last accepted one are ignored.
		if (bossHead != null && invulnerabiltyTimeLeft <= 0)
		{
			totalHealth--;
			currentSegmentHealth--;

			for (int i = 1; i < segments.Count; i++) //Looping through segments, recoloring every part of the snake every time it gets damaged
			{
				var renderer = segments[i].GetComponent<SpriteRenderer>();
				renderer.color = new Color(.5f, 0f, 0f, 1f);
			}

			if (currentSegmentHealth <= 0)
			{
				// Count - 2 is the last body segment, just ahead of the die, so the chain shortens
				// from the tail end while the die stays attached.
				Destroy(segments[segments.Count - 2]);
				segments.RemoveAt(segments.Count - 2);

				// The loose segment is spawned at the head and tracked so Kill can remove it
				// later.
				var segment = Instantiate(looseSegment, bossHead.transform.position, bossHead.transform.rotation);
				looseSegments.Add(segment);

				currentSegmentHealth = segmentHealth;

				for (int i = 1; i < segments.Count; i++) //Looping through segments, recoloring every part of the snake every time it gets damaged
				{
					var renderer = segments[i].GetComponent<SpriteRenderer>();
					renderer.color = Color.red;
				}
			}

			// totalHealth reaches zero on the same hit that sheds the last body segment, leaving
			// only the head and die in the list.
			if (totalHealth <= 0)
			{
				Kill();
			}

			invulnerabiltyTimeLeft = invulnerabiltyTimeMax;
		}
	}

	public void Kill()
    {
	    // Notifies the room callback if one is set, then removes every tracked loose segment
	    // before the death animation starts.
	    onDeath?.Invoke();

        for (int i = 0; i < looseSegments.Count; i++)
		{
			looseSegmentScript = looseSegments[i].GetComponent<Boss_1_segment_loose_script>();
			looseSegmentScript.kill();
		}

		StartCoroutine(DeathRoutine());
	}

	/// <summary>
	/// Knockback, damage-over-time and invulnerability calls are accepted here but have no effect
	/// on the boss.
	/// </summary>
	public void ApplyKnockback(Vector3 origin, float force)
	{
	}

	private IEnumerator DeathRoutine()
	{
		var currentTime = 0f;
		var spinningTime = 2f;
		float j = 0;
		bossActive = false;
		// Disabling the Animator lets the scripted spin and shrink below control the head's
		// rotation and scale.
		bossHead.GetComponent<Animator>().enabled = false;
		var headBody = bossHead.GetComponent<Rigidbody>();
		// Removes the die; after this only the head remains in segments.
		Destroy(segments[segments.Count - 1]);
		segments.RemoveAt(segments.Count - 1);
		speed = 0;

		FMODUnity.RuntimeManager.PlayOneShot(deathEvent);

		while (currentTime < spinningTime)
		{
			// j grows by one each frame, so the spin accelerates: 1 degree, then 2, then 3, for
			// two seconds.
			headBody.transform.Rotate(0, 0, j++);

			currentTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		Instantiate(deathParticles, bossHead.transform.position, transform.rotation);

		currentTime = 0;
		spinningTime = 1f;

		while (currentTime < spinningTime)
		{
			// t rises toward 1 over one second while the starting point is the already shrunken
			// scale, so the shrink compounds and the head is near zero by the end.
			bossHead.transform.localScale = Vector3.Lerp(bossHead.transform.localScale, Vector3.zero,
				currentTime / spinningTime);

			currentTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(2);

		// The kill total comes from PlayerPrefs, which Enemy_Chaser increments on each death; a
		// count of exactly 1 picks the singular word.
		int killCount = PlayerPrefs.HasKey("Kills") ? PlayerPrefs.GetInt("Kills") : 0;
		string enemy = killCount == 1 ? "enemy" : "enemies";
		
		Manager.FadeHandler.EnabledText(true);
		Manager.FadeHandler.SetText($"You have reached the end of the prototype!\nYou killed <b>{killCount}</b> {enemy}\nThank you for playing!\nBe sure to join our discord server for further updates!", 70f);
		
		var deathCount = PlayerPrefs.HasKey("Deaths") ? PlayerPrefs.GetInt("Deaths") : 0;
		var event_name = "boss_defeated";
		var event_params = new Dictionary<string, object>()
		{
			{ "playtime", Time.time },
			{ "deaths", deathCount },
			{ "kills", killCount },
		};
		// Reports playtime in seconds since startup, deaths and kills as one custom analytics
		// event.
		AnalyticsEvent.Custom(event_name, event_params);

		SpeedRunTimer _timer = GameObject.FindObjectOfType<SpeedRunTimer>();
		// Shows the speed-run timer if it is hidden; a SpeedRunTimer must exist in the scene.
		if (!_timer.active)
		    _timer.ToggleVisible();

		Manager.FadeHandler.FadeOut();
		yield return new WaitForSeconds(1);
		Manager.FadeHandler.ShowPrompt();
		// Destroying the boss also destroys the head and segments parented to it during spawning.
		Destroy(gameObject);
	}

	public void ApplyDoT(Color color)
	{
	}

	public float GetDoT()
	{
		return 1f;
	}

	public void SetInvulnerable(bool value)
	{
	}

	public bool GetInvulnerable()
	{
		return false;
	}
}
