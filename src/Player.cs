/*
 * Runs the player character each frame. While asleep it only waits for any movement input to play
 * a wake-up animation. After that it reads keyboard and gamepad input, moves the transform
 * directly, picks the animation direction and counts cooldowns down. Shooting, throwing and
 * teleporting all centre on currentHead: bullets spawn from the head, and ReloadBullets takes
 * their prefab and count from the head's current die side. A thrown head is recovered by touching
 * it or by teleporting to it through TeleportRoutine, which portals also use. DealDamage is gated
 * by an invulnerability cooldown and can end in DeathRoutine, which slows time to zero and records
 * stats.
 */
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Input;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Analytics;
using FMODUnity;
using UnityEngine.SceneManagement;
public partial class Player : MonoBehaviour, IDamageable
{
	#region Variables and delegates
	public delegate void OnHeadPickup();
	public OnHeadPickup onHeadPickup;
	/// <summary>
	/// ThrowHead invokes this just before a throw is counted, and checks it for null first, so
	/// having no listener is allowed.
	/// </summary>
	public delegate void OnHeadThrow();
	public OnHeadThrow onHeadThrow;

	// Items
	public List<Item> inventory;

	[Header("Base Stats"), Tooltip("How fast the player runs")]
	public float speed = 10;
	public int maxHealth = 4;
	public float invulnerabiltyTime = 0.5f;

	[Header("Attack Stats"),Tooltip("How fast the head travels when thrown")] 
	public float headProjectileSpeed = 15; 
	[Tooltip("Time between normal shots")]
	public float fireRate = 0.4f;
	public int damage = 1;
	[Tooltip("How long teleporting to the thrown head takes")]
	public float teleportTime = 0.5f;
	[Tooltip("Time between teleports to the head")]
	public float teleportRate = 1f;

	[Header("Conditions")]
	public bool canMove = true; 
	public bool startAsleep = true;


	/// <summary>
	/// Set from the head's die side on every ReloadBullets, and falls back to maxBulletCountBase
	/// when that side has no effect.
	/// </summary>
	private int maxBulletCount = maxBulletCountBase; // -1 for unlimited
	/// <summary>
	/// Starts at 1. ThrowHead decrements it; touching the head or teleporting to it increments it.
	/// InputUpdate reads it to decide whether Fire2 throws or teleports.
	/// </summary>
	private int headAmmoCount = 1;

	private bool facingRight = true;
	private float controllerAimLerpSpeed = 20;

	// Components that belong to player
	[Header("Object refs"), Tooltip("Reference to the HeadProjectile currently assigned to player")]
	public HeadProjectile currentHead;

	[Header("Prefab refs"), Tooltip("The object spawned when player shoots")]
	public GameObject bulletPrefab;
	/// <summary>
	/// Copy of the inspector bulletPrefab taken in Start, restored by ReloadBullets whenever the
	/// current die side has no effect.
	/// </summary>
	private GameObject basicBulletPrefab;

	// own stuff
	private Rigidbody rigidbody;
	[SerializeField]private int health;
	private bool isDead;

	public bool inMenu;


	[Header("Audio")]
	[EventRef]
	public string shootEvent;
	[EventRef]
	public string teleportEvent;
	[EventRef]
	public string headThrowEvent;
	[EventRef]
	public string deathEvent;

	// Bullets
	private int bulletCount;
	private const int maxBulletCountBase = 10;
	
	// Cooldown
	private float teleportCooldown;
	/// <summary>
	/// Seconds until the next shot is allowed. Shoot sets it to fireRate and CooldownUpdate counts
	/// it down to zero.
	/// </summary>
	private float effectBulletCooldown;
	private float invulnerabiltyTimeCooldown;

	// Particles
	private HeadProjectileParticles particleHandler;

	// Animation
	[HideInInspector] public Animator animator;
	private SpriteRenderer spriteRenderer;
	private SpriteRenderer dropShadow;
	private SpriteMask teleportMask;

	[HideInInspector]
	public Vector3 lastPos;
	private float headTrailMultiplier;
	private Vector2 lastVelocityVector;
	private Vector2 lastLookDir;


	private bool gamepadEnabled;
	Vector3 oldDir;
	/// <summary>
	/// A 0..1 factor that scales gamepad aim length. It grows while the right stick is pushed and
	/// shrinks when the stick is released; see GetLookDirection.
	/// </summary>
	private float gamepadExtendMultiplier;
	/// <summary>
	/// Defaults to false, so the first teleport started through the two-argument TriggerTeleport
	/// spawns no entry particles. TeleportRoutine sets it to true when a teleport finishes.
	/// </summary>
	private bool displayParticlesOnNextTeleport;

	#endregion
	#region Init and update functions

	public SpriteRenderer GetSpriteRenderer
	{
		get { return spriteRenderer; }
	}

	public int Health
	{
		get { return health; }
	}

	// Init variables
	void Start()
	{
		// A head found among the children becomes currentHead; otherwise the inspector value is
		// kept.
		if(GetComponentInChildren<HeadProjectile>())
			currentHead = GetComponentInChildren<HeadProjectile>();

		particleHandler = GetComponentInChildren<HeadProjectileParticles>();
		// Expects children named Sprite, DropShadow and Mask. Find returns null for a missing
		// child, and the GetComponent call on that null then throws.
		animator = transform.Find("Sprite").GetComponent<Animator>();
		spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
		spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
		dropShadow = transform.Find("DropShadow").GetComponent<SpriteRenderer>();
		teleportMask = transform.Find("Mask").GetComponent<SpriteMask>();
		teleportMask.enabled = false;
		rigidbody = GetComponent<Rigidbody>();
		health = maxHealth;
		basicBulletPrefab = bulletPrefab;

		// A sleeping player starts with the head thrown, parked 1.5 units to the right and hidden.
		// The throw spends the head's ammo as usual, so Fire2 cannot throw until the head is
		// recovered.
		if (startAsleep)
		{
			dropShadow.enabled = false;
			ThrowHead();
			currentHead.transform.position = transform.position + Vector3.right * 1.5f;
			currentHead.hideHead = true;
		}
	}

	/// <summary>
	/// Started on every frame that input is held while asleep; the state check stops later starts
	/// from replaying the animation. After half a second the shadow returns, and clearing
	/// startAsleep hands control to the normal Update branch.
	/// </summary>
	IEnumerator WakeUpRoutine()
	{
		if (!animator.GetCurrentAnimatorStateInfo(0).IsName("WakeUp"))
		{
			animator.Play("WakeUp");
			yield return new WaitForSeconds(0.5f);
			dropShadow.enabled = true;
			startAsleep = false;
		}
	}

	// Update functions
	void Update()
	{
		if (startAsleep)
		{
			// While asleep the camera is kept looking at a point two units above the player, every
			// frame.
			Manager.GetCamera.TimedLook(1, transform.position + Vector3.up * 2, 3);
			Vector2 moveVelocity = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
			if (Gamepad.current != null)
			{
				// Stick input of 0.1 magnitude or less is ignored; above that, a unit vector in
				// the stick's direction is added to the keyboard axes.
				moveVelocity += Gamepad.current.leftStick.ReadValue().magnitude > 0.1 ? Gamepad.current.leftStick.ReadValue().normalized : Vector2.zero;
			}
			if (moveVelocity.magnitude > 0)
			{
				StartCoroutine(WakeUpRoutine());
			}
		}
		else
		{ 
			Vector2 moveVelocity = Vector2.zero;

			if (canMove && !isDead && !inMenu)
			{
				InputUpdate(out moveVelocity);
			}

			Vector2 scaledVelocity = moveVelocity;
			// The vector is normalized before moving, so the 0.8 factor only bends the direction.
			// Input (1,1) becomes (1,0.8), about 38.7 degrees instead of 45, still at full speed;
			// zero input normalizes to zero and the player stays put.
			scaledVelocity.y *= 0.8f;
			transform.position += ((Vector3)scaledVelocity.normalized) * Time.deltaTime * speed;

			HeadTrailUpdate(scaledVelocity);
			AnimationUpdate(moveVelocity);
			CooldownUpdate();
			// Recorded after moving, so any reader sees this frame's final position.
			lastPos = transform.position;
		}
	}

	private void HeadTrailUpdate(Vector2 moveVelocity)
	{
	}

	#endregion

	#region Tell Portal Action
	public void TriggerTeleport(float time,Transform destination,bool displayParticles)
	{
		// Decides the entry particles for this teleport; the flag is set back to true once the
		// teleport finishes.
		displayParticlesOnNextTeleport = displayParticles;
		TriggerTeleport(time, destination);
	}

	/// <summary>
	/// Portal calls this overload directly, so the entry particles follow whatever
	/// displayParticlesOnNextTeleport currently holds.
	/// </summary>
	public void TriggerTeleport(float time, Transform destination)
	{
		StartCoroutine(TeleportRoutine(null,time,destination));
	}

	/// <summary>
	/// After a pause of 20% of time, the sprite sinks inside the mask for 80% of time, the player
	/// jumps to the destination, and the sprite rises for half of that again. For time 0.5 that is
	/// a 0.1s pause, a 0.4s sink and a 0.2s rise, so the routine outlasts time.
	/// </summary>
	IEnumerator TeleportRoutine(GameObject exitParticles, float time, Transform destination)
	{
		// An attached head is hidden so it does not stay visible while the body sinks.
		if(currentHead.attached)
			currentHead.hideHead = true;

		if (displayParticlesOnNextTeleport) {
			Instantiate(Resources.Load("TeleportParticlesNew"), transform.position + Vector3.forward * 1, Quaternion.identity);
		}

		dropShadow.enabled = false;
		yield return new WaitForSeconds(time * 0.2f);

		float elapsedTime = 0;
		float maxTime = time * 0.8f;

		teleportMask.enabled = true;
		// The sprite now shows only inside the mask, so lowering it toward -2.5 reads as sinking
		// into the ground.
		spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;

		while (elapsedTime < maxTime)
		{
			// Each frame lerps from the current y rather than from a fixed start, which eases the
			// motion.
			spriteRenderer.transform.localPosition = new Vector3(spriteRenderer.transform.localPosition.x,
				Mathf.Lerp(spriteRenderer.transform.localPosition.y, -2.5f, elapsedTime / maxTime));
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		// The exit burst spawns at the head's position; for a head teleport, that is the
		// destination.
		Instantiate(Resources.Load("TeleportParticlesNew"),currentHead.transform.position, Quaternion.identity);
		yield return new WaitForEndOfFrame();
		float oldZ = transform.position.z;
		// The player lands 0.25 above the destination, and z is then forced to -1 whatever the
		// destination's z.
		transform.position = destination.position + Vector3.up * 0.25f;
		transform.position = new Vector3(transform.position.x, transform.position.y, -1);

		// Both TriggerTeleport overloads pass null here, so this step does nothing for them.
		if(exitParticles)
			exitParticles.transform.parent = null;

		// Teleporting always reattaches the head, grants its ammo back if it was away, then
		// refills bullets from the head's current side.
		if (!currentHead.attached)
			headAmmoCount++;
		currentHead.AttachHead(gameObject);
		ReloadBullets();

		elapsedTime = 0;
		while (elapsedTime < maxTime * 0.5f)
		{
			spriteRenderer.transform.localPosition = new Vector3(spriteRenderer.transform.localPosition.x,
				Mathf.Lerp(spriteRenderer.transform.localPosition.y, 0, (elapsedTime / maxTime) / 2));
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
		teleportMask.enabled = false;
		displayParticlesOnNextTeleport = true;
		// Movement is re-enabled here no matter who disabled it, including Portal.
		canMove = true;
		// The rising lerp only gets about a quarter of the way, so y is snapped to 0 here.
		spriteRenderer.transform.localPosition = new Vector3(spriteRenderer.transform.localPosition.x,0); 
		dropShadow.enabled = true;

		if(currentHead.attached)
			currentHead.hideHead = false;
	}

	#endregion
	private void CooldownUpdate()
	{
		float deltaTime = Time.deltaTime;
		// Clamping keeps cooldowns at zero rather than negative; zero means ready.
		teleportCooldown = Mathf.Clamp(teleportCooldown - deltaTime, 0, int.MaxValue);
		effectBulletCooldown = Mathf.Clamp(effectBulletCooldown - deltaTime, 0, int.MaxValue);
		invulnerabiltyTimeCooldown = Mathf.Clamp(invulnerabiltyTimeCooldown - deltaTime, 0, int.MaxValue);
	}

	#region Input Functions
	private void InputUpdate(out Vector2 moveVelocity)
	{
		moveVelocity = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		if (Gamepad.current != null)
		{
			moveVelocity += Gamepad.current.leftStick.ReadValue().magnitude > 0.1 ? Gamepad.current.leftStick.ReadValue().normalized : Vector2.zero;
		}
		lastVelocityVector = moveVelocity;

		// Held fire repeats every fireRate seconds. Shoot is still called with no bullets left,
		// and it then shows the reload prompt.
		if (Input.GetButton("Fire1") && effectBulletCooldown <= 0)
		{
			Shoot();
		}

		if (Input.GetButtonDown("Fire2"))
		{
			// Fire2 throws while ammo is held. With the head away, the same button teleports to
			// it, at most once per teleportRate.
			if (headAmmoCount > 0)
			{
				ThrowHead();
			}
			else if (!currentHead.attached && teleportCooldown <= 0)
			{
				// The die fires its effect (when charged) where it lies, then the hero sinks and
				// comes up at the head, which reattaches it.
				currentHead.TriggerDice();
				RuntimeManager.PlayOneShot(teleportEvent, transform.position);
				canMove = false;
				TriggerTeleport(teleportTime, currentHead.transform);
				teleportCooldown = teleportRate;
			}
		}
	}

	/// <summary>
	/// Direction codes are set only when input falls inside one of these threshold boxes, so input
	/// between boxes keeps the last code. Keyboard (1,1) exceeds 0.95 on both axes and sets 4. With
	/// a gamepad the box shrinks to 0.55, because a normalized stick diagonal is about 0.71.
	/// </summary>
	private void AnimationUpdate(Vector2 inputVector)
	{
		if (inputVector.magnitude == 0)
		{
			animator.SetBool("Moving", false);
			if (facingRight)
			{
				spriteRenderer.flipX = false;
			}
			else
			{
				spriteRenderer.flipX = true;
			}
		}
		else
		{
			animator.SetBool("Moving", true);

			float outer = 0.95f;
			float middle = 0.05f;
			float lowerouter = -outer;

			if(Gamepad.current != null)
			{
				outer = 0.55f;
				lowerouter = -outer;
			}

			if (Mathf.Abs(inputVector.x) > outer && inputVector.y > outer)
			{
				animator.SetInteger("Direction", 4);
			}
			if (Mathf.Abs(inputVector.x) > outer && inputVector.y < lowerouter)
			{
				animator.SetInteger("Direction", 5);
			}
			if (Mathf.Abs(inputVector.x) > outer && inputVector.y > lowerouter && inputVector.y < outer)
			{
				animator.SetInteger("Direction", 1);
			}
			if (Mathf.Abs(inputVector.x) < middle && inputVector.y > outer)
			{
				animator.SetInteger("Direction", 2);
			}
			if (Mathf.Abs(inputVector.x) < middle && inputVector.y < lowerouter)
			{
				animator.SetInteger("Direction", 3);
			}
			// Flipping uses its own -0.1 threshold, so a slight leftward input still faces right.
			if (inputVector.x < -0.1f)
			{
				if (facingRight)
				{
					facingRight = false;
				}
				spriteRenderer.flipX = true;
			}
			else
			{
				if (!facingRight)
				{
					facingRight = true;
				}
				spriteRenderer.flipX = false;
			}
		}
	}

	void ThrowHead()
	{
		// The head ignores a throw while it rolls, so none is counted then.
		if (headAmmoCount > 0 && !currentHead.rollingHead)
		{
			if(onHeadThrow != null)
			{
				onHeadThrow();
			}
			RuntimeManager.PlayOneShot(headThrowEvent, transform.position);
			Vector3 throwDirection = GetLookDirection;
			// Throw length follows aim length clamped to 3..7. With headProjectileSpeed 15, an aim
			// of length 10 throws at 105 and an aim of length 1 at 45, plus the body's velocity.
			throwDirection = throwDirection.normalized * Mathf.Clamp(GetLookDirection.magnitude, 3 , 7);
			currentHead.ThrowHead(throwDirection * headProjectileSpeed + rigidbody.velocity);
			headAmmoCount--;
		}
	}

	void StopControllerShake()
	{
		Gamepad.current.ResetHaptics();
	}

	void Shoot()
	{
		if (bulletCount > 0 || maxBulletCount == -1)
		{
			if(Gamepad.current != null)
			{
				Gamepad.current.SetMotorSpeeds(1.0f, 1.0f);
				Invoke("StopControllerShake", 0.12f);
			}	
			Manager.GetCamera.SetScreenShake(0.06f,0.2f);
			Vector3 lookDir = GetLookDirection.normalized;
			// When there is no aim (asleep, or the mouse ray misses the plane), shots go right and
			// lastVelocityVector is overwritten to match.
			if (lookDir == Vector3.zero)
			{
				lookDir = Vector3.right;
				lastVelocityVector = Vector2.right * 2;
			}

			// Bullets spawn from the head at z -1, offset 0.2 along the aim.
			Vector3 headProjectilePoint = new Vector3(currentHead.transform.position.x, currentHead.transform.position.y, -1);
			Projectile projectile = Instantiate(bulletPrefab, headProjectilePoint + lookDir * 0.2f, Quaternion.identity).GetComponent<Projectile>();

			// In unlimited mode ReloadBullets leaves bulletCount at -1, so the counter is left
			// untouched.
			if (bulletCount >= 0)
			{
				currentHead.GetComponentInChildren<BulletCounter>().RemoveBullet();
			}

			// The effect of the head's current die side travels with each bullet.
			EffectGroup effect = currentHead.dieEffects[currentHead.currentSide];
			projectile.gameObject.SetActive(true);
			projectile.InitProjectile(damage, DamageSource.friendly, lookDir.normalized, lastVelocityVector, effect, lookDir);
			effectBulletCooldown = fireRate;
			// Turns the muzzle particles toward the aim. Aiming straight up gives atan2(1,0) = 90
			// degrees, so the z rotation is 180.
			particleHandler.transform.localRotation = Quaternion.Euler(-45, 0, Mathf.Atan2(lookDir.y, lookDir.x) * Mathf.Rad2Deg + 90);
			particleHandler.FireParticles(30);
			RuntimeManager.PlayOneShot(shootEvent, transform.position);
			// Only positive maximums count down; with -1 the count never changes.
			if (maxBulletCount > 0)
			{
				bulletCount--;
			}
		}
		else
		{
			// The prompt appears only while the head is attached.
			if (currentHead.attached)
			{
				currentHead.GetComponentInChildren<BulletCounter>().ShowReloadPrompt();
			}
		}
	}

	/// <summary>
	/// A side whose effect has bulletCount 3 and no bulletPrefab keeps the current prefab and shows
	/// three bullets. A null effect restores the base prefab and 10 bullets. A count of -1 adds no
	/// counter bullets.
	/// </summary>
	public void ReloadBullets()
	{
		EffectGroup effect = currentHead.dieEffects[currentHead.currentSide];
		if(effect != null) {
			if(effect.bulletPrefab != null)
				bulletPrefab = effect.bulletPrefab;
			maxBulletCount = effect.bulletCount;
		}
		else {
			bulletPrefab = basicBulletPrefab;
			maxBulletCount = maxBulletCountBase;
		}
		bulletCount = maxBulletCount;

		BulletCounter bulletCounter = currentHead.GetComponentInChildren<BulletCounter>();
		bulletCounter.MaxCount = maxBulletCount;
		bulletCounter.ClearBullets();
		for (int i = 0; i < maxBulletCount; i++)
		{
			bulletCounter.AddBullet();
		}
	}

	#endregion

	#region Unit Interface Functions

	/// <summary>
	/// Runs every physics step while touching an enemy; the invulnerability window in DealDamage
	/// limits how often a hit lands.
	/// </summary>
	void OnCollisionStay(Collision collision)
	{
		switch (collision.collider.tag)
		{
			case "Enemy":
				DealDamage(1, collision.collider.gameObject, DamageType.Normal);
				break;
			default:
				break;
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		switch (collision.collider.tag)
		{
			case "HeadProjectile":
				HeadProjectile projectile = collision.collider.GetComponent<HeadProjectile>();
				if (projectile)
				{
					// The 0.25s guard stops the thrower from catching a head the moment it is
					// thrown.
					if (projectile.TimeSinceShot > 0.25f)
					{
						projectile.AttachHead(gameObject);
						// ReloadBullets runs before currentHead is reassigned, so it reads the die
						// side of the previous currentHead.
						ReloadBullets();
						currentHead = projectile;
						headAmmoCount++;
					}
				}
				break;
			default:
				break;
		}
	}

	public void ApplyKnockback(Vector3 origin, float force)
	{
		// The impulse is force times mass times drag, pointing away from origin; with drag 0 there
		// is no knockback.
		rigidbody.AddForce((transform.position - origin).normalized * force * rigidbody.mass * rigidbody.drag, ForceMode.Impulse);
	}

	/// <summary>
	/// A hit during the invulnerability window is dropped entirely. A landed hit restarts the
	/// window and removes one health UI pip per point. For example, health 1 and amount 2 leaves
	/// -1, removes two pips and calls Kill.
	/// </summary>
	public void DealDamage(int amount, GameObject instigator, DamageType damageType)
	{
		if (invulnerabiltyTimeCooldown <= 0)
		{
			health -= amount;
			ApplyKnockback(instigator.transform.position, 1.5f);
			invulnerabiltyTimeCooldown = invulnerabiltyTime;
			StartCoroutine(DealDamageRoutine());

			for (int i = 0; i < amount; i++)
			{
				Manager.GetHealthUI.DecrementHealth();
			}

			if (health <= 0)
			{
				Kill();
			}
		}
	}

	public void Kill()
	{
		StartCoroutine(DeathRoutine());
	}

	/// <summary>
	/// Disabling the collider stops further enemy contact. The head is thrown 0.75 to the side the
	/// sprite faces away from, and the camera looks just past the body; Vector3.down * -0.5 points
	/// 0.5 upward.
	/// </summary>
	IEnumerator DeathRoutine()
	{
		GetComponent<Collider>().enabled = false;
		isDead = true;
		canMove = false;
		animator.SetBool("Dead", true);
		Vector3 xOffset = Vector3.left * 0.75f;
		if (spriteRenderer.flipX)
		{
			xOffset.x = -xOffset.x;
		}
		currentHead.ThrowHead(xOffset.normalized * headProjectileSpeed * 0.5f);
		Manager.GetCamera.TimedLook(5, transform.position + xOffset + Vector3.down * -0.5f,1);
		yield return new WaitForSeconds(0.3f);
		float time = 2;
		float elapsedTime = 0;
		bool effectsDisplayed = false;
		while (elapsedTime < time)
		{
			// The time scale eases from 1 to 0 over two real seconds, so this loop advances with
			// unscaled time. The death effect and sound fire once, past the one-second mark.
			Time.timeScale = Mathf.Lerp(1, 0, elapsedTime/time);
			if (!effectsDisplayed && elapsedTime > time / 2)
			{
				effectsDisplayed = true;
				Instantiate(Resources.Load<GameObject>("EnemyDeath"), transform.position + xOffset + Vector3.down * 0.25f, Resources.Load<GameObject>("EnemyDeath").transform.rotation);
				RuntimeManager.PlayOneShot(deathEvent,transform.position);
			}
			elapsedTime += Time.unscaledDeltaTime;
			yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
		}
		Manager.FadeHandler.FadeOut();
		// A missing Kills key counts as 0, and the singular word is used only for exactly one
		// kill.
		int killCount = PlayerPrefs.HasKey("Kills") ? PlayerPrefs.GetInt("Kills") : 0;
		string enemy = killCount == 1 ? "enemy" : "enemies";
		Manager.FadeHandler.EnabledText(true);
		Manager.FadeHandler.SetText("You killed <b>" + killCount + "</b> " + enemy + "\nWould you like to...", 108);

		// Deaths is incremented before it is read back, so the analytics event includes this
		// death.
		PlayerPrefs.SetInt("Deaths", PlayerPrefs.GetInt("Deaths") + 1);
		PlayerPrefs.Save();

		int deathCount = PlayerPrefs.HasKey("Deaths") ? PlayerPrefs.GetInt("Deaths") : 0;
		string level = SceneManager.GetActiveScene().name;
		AnalyticsEvent.GameOver(level, new Dictionary<string, object>
		{
			{ "playtime", Time.time },
			{ "deaths", deathCount },
			{ "kills", killCount }
		});

		yield return new WaitForSecondsRealtime(1);
		Cursor.visible = true;
		Manager.FadeHandler.ShowPrompt();
	}

	/// <summary>
	/// Tints red, then eases toward white over 0.6s, four times, with the colour set to clear
	/// between passes. This blinks for about 2.4s before white is restored.
	/// </summary>
	IEnumerator DealDamageRoutine()
	{
		if (Gamepad.current != null)
		{
			Gamepad.current.SetMotorSpeeds(10, 10);
			Invoke("StopControllerShake", 0.4f);
		}
		Manager.GetCamera.FlashVignetteColor(Color.red, 0.5f);
		Color original = Color.white;
		spriteRenderer.color = Color.red;
		float currentTime = 0;
		float time = 0.7f;
		for (int i = 0; i < 4; i++)
		{
			currentTime = 0;
			time = 0.6f;
			while (currentTime < time)
			{
				spriteRenderer.color = Color.Lerp(spriteRenderer.color, original, currentTime / time);

				currentTime += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
			spriteRenderer.color = Color.clear;
		}
		spriteRenderer.color = original;
	}

	#endregion

	#region Item stuff
	/// <summary>
	/// Stat items are scaled: speed gains 0.25 per point and fireRate drops 0.05 per point, while
	/// damage and health are added as is. Stats of speed 2 and fireRate 1 add 0.5 speed and take
	/// fireRate from 0.4 to 0.35.
	/// </summary>
	public void PickupItem(Item item)
	{
		inventory.Add(item);
		Manager.Inventory.AddItem(item.itemData);
		switch (item.itemData.itemType)
		{
			case ItemType.Standard:

				break;
			case ItemType.Stat:
				Stats itemStats = item.GetComponent<StatItem>().stats;
				speed += itemStats.speed * 0.25f;
				AddMaxHealth(itemStats.health);
				damage += itemStats.damage;
				fireRate -= itemStats.fireRate * 0.05f;
				break;
			case ItemType.Active:
                Manager.ActiveItemUI.gameObject.SetActive(true);
                Manager.ActiveItemUI.SetSprite(item.itemData.sprite);
				break;
			case ItemType.Effect:
				Manager.DiceMenu.Open(item.GetComponent<DiceEffectItem>().effect);
				// Nothing here re-enables movement after the dice menu opens.
				canMove = false;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Current health rises along with the maximum. Negative amounts lower both but leave the
	/// health UI unchanged.
	/// </summary>
	private void AddMaxHealth(int amount)
	{
		maxHealth += amount;
		health += amount;
		if (amount > 0)
		{
			for (int i = 0; i < amount; i++)
			{
				Manager.GetHealthUI.IncrementMaxHealth();
				Manager.GetHealthUI.IncrementHealth();
			}
		}
	}

	#endregion

	/// <summary>
	/// Reading this advances the gamepad smoothing state, so each read moves the aim further. On a
	/// gamepad the stick is lerped at 20 per second; at 60fps each read covers about a third of the
	/// gap. With a mouse it is the vector to the cursor on the z plane through the player, measured
	/// from the head while it is attached.
	/// </summary>
	public Vector3 GetLookDirection
	{
		get
		{
			if(startAsleep)
			{
				return Vector3.zero;
			}
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Plane plane = new Plane(Vector3.forward, transform.position);

			float intersection;
			Vector3 aimDir = Vector3.zero;
			if (Gamepad.current != null)
			{
				aimDir = Vector2.Lerp(oldDir,Gamepad.current.rightStick.ReadValue(),controllerAimLerpSpeed * Time.deltaTime);
				oldDir = aimDir;
				if(aimDir.magnitude > 0.1)
				{
					gamepadExtendMultiplier = Mathf.Clamp01(gamepadExtendMultiplier + Time.deltaTime * 3);
				}
				else
				{
					gamepadExtendMultiplier = Mathf.Clamp01(gamepadExtendMultiplier - Time.deltaTime * 5);
				}
				if (aimDir.magnitude > 0.05f)
				{
					lastLookDir = aimDir;
				}
				else
				{
					// A centred stick keeps the last direction, so throws and shots still have an
					// aim.
					aimDir = lastLookDir;
				}
				// Length is up to 4; a stick held for about a third of a second reaches full
				// length.
				aimDir *= 4 * gamepadExtendMultiplier;
				return aimDir;
			}
			else
			{
				if (plane.Raycast(ray, out intersection))
				{
					aimDir = ray.GetPoint(intersection) - transform.position;
					if (currentHead.Attached)
					{
						aimDir = ray.GetPoint(intersection) - currentHead.transform.position;
					}
					return aimDir;
				}
			}
			return Vector3.zero;
		}
	}

	#region Unused functions

	/// <summary>
	/// Adds up to amount points without passing maxHealth, with one UI increment per point actually
	/// gained; the final clamp also covers health that was already above the maximum.
	/// </summary>
	public void RestoreHealth(int amount)
	{
		Instantiate(Resources.Load<GameObject>("GainHealth"), transform.position, Resources.Load<GameObject>("GainHealth").transform.rotation, transform);
		for (int i = 0; i < amount; i++)
		{
			if (health < maxHealth)
			{
				health++;
				Manager.GetHealthUI.IncrementHealth();
			}
		}
		if(health > maxHealth)
		{
			health = maxHealth;
		}
		print("Health: " + health);
	}

	public void ApplyDoT(Color color)
	{
	}

	public float GetDoT()
	{
		return 0;
	}

	public void SetInvulnerable(bool value)
	{
		// True opens a full invulnerabiltyTime window from now; false ends any window at once.
		invulnerabiltyTimeCooldown = value ? invulnerabiltyTime : 0;
	}

	public bool GetInvulnerable()
	{
		return invulnerabiltyTimeCooldown > 0;
	}

	#endregion
}
