/*
 * Door on a room's edge that builds its own player trigger and map sprite in Start, opens and
 * closes with animation, and can be swapped for wall tiles. SetLocked toggles the collider, plays
 * Open or Close and slides the collider into place; DisableDoor hides the door's children and
 * spawns wall tiles. A proximity door unlocks itself while the player is within 4 units.
 * roomManager must be assigned before a non-proximity SetLocked call or before the trigger fires.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class Room_Door : MonoBehaviour
{
	public bool doorOpened;
	public bool doorAttached;

	public bool doorDisabled;

	public Direction doorDirection;


	/// <summary>
	/// Loaded lazily from Resources as Tiles/&lt;direction&gt;Wall, for example Tiles/UpWall.
	/// </summary>
	GameObject wallTilePrefab;

	[HideInInspector] public Room_Manager roomManager;
	private Room_DoorTrigger doorTrigger;
	private Animator animator;

	public bool proximity = false;

	private Transform playerTransform;

	private void Start()
	{
		if (GetComponentInChildren<Animator>())
		{
			animator = GetComponentInChildren<Animator>();
		}
		else
		{
			Debug.LogError("No animator found in door!");
		}

		// The trigger sits 3 units opposite the door's direction vector in local space and, with
		// the default unit box size, spans 4 units per side.
		GameObject doorTriggerObject = new GameObject(name + " DoorTrigger", typeof(BoxCollider), typeof(Room_DoorTrigger));
		doorTrigger = doorTriggerObject.GetComponent<Room_DoorTrigger>();

		doorTriggerObject.transform.parent = transform;
		doorTriggerObject.transform.localPosition = -Room_Manager.DirectionToVector(doorDirection) * 3.0f;
		doorTriggerObject.transform.localScale = new Vector3(4, 4, 4);

		doorTriggerObject.GetComponent<BoxCollider>().isTrigger = true;
		doorTriggerObject.layer = LayerMask.NameToLayer("TransparentFX");

		SpriteRenderer mapColorLayer = new GameObject(name + " MapLayer").AddComponent<SpriteRenderer>();
		mapColorLayer.transform.position = transform.position;
		mapColorLayer.transform.localScale = new Vector3(2, 2, 2);
		mapColorLayer.sortingLayerName = "MapLayer";
		mapColorLayer.sprite = Resources.Load<Sprite>("Standard");
		mapColorLayer.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
		mapColorLayer.transform.parent = transform;

		// A flag set in the inspector is cleared first so that DisableDoor's guard lets the
		// conversion run.
		if (doorDisabled)
		{
			doorDisabled = false;
			DisableDoor();
		}

		playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
	}

	public void SetDoorTriggerFMODParams()
	{
		// Only ever sets the flag to true, so once a room qualifies, its door trigger keeps the
		// slow music setting.
		if (!roomManager.spawnEnemies || roomManager.IsPortalRoom || roomManager.IsTreasureRoom)
		{
			doorTrigger.playSlowMusic = true;
		}
	}

	public void SetLocked(bool locked)
	{
		// Proximity doors, which Update unlocks repeatedly, never set the music flag here.
		if (!proximity)
		{
			SetDoorTriggerFMODParams();
		}

		doorOpened = !locked;

		GetComponent<Collider>().enabled = locked;

		string animationName = locked ? "Close" : "Open";

		// On an inactive door only the flag and collider change, because a coroutine cannot be
		// started there; the animation is skipped too.
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(ActivateColliderRoutine());

			SpriteRenderer[] rends = animator.GetComponentsInChildren<SpriteRenderer>();

			foreach (SpriteRenderer rend in rends)
			{
				rend.sortingLayerName = "Characters";
			}

			animator.Play(animationName);
		}
	}

	public void DisableTrigger()
	{
		doorTrigger.triggerActive = false;
	}

	private IEnumerator ActivateColliderRoutine()
	{
		BoxCollider collider = GetComponent<BoxCollider>();
		Vector3 offset = collider.center;

		float time = 0.0f;

		while (time < 0.5f)
		{
			time += Time.deltaTime;
			// The collider centre starts one direction vector away and lerps back over 0.5
			// seconds, so at 0.25 s it is halfway. Lerp clamps, so the overshoot on the last frame
			// lands exactly on the original centre.
			collider.center = Vector3.Lerp(offset + Room_Manager.DirectionToVector(doorDirection), offset, time / 0.5f);

			yield return new WaitForEndOfFrame();
		}
	}

	public void DisableDoor()
	{
		// The guard turns repeat calls into no-ops, so tiles are spawned at most once.
		if (!doorDisabled)
		{
			doorDisabled = true;

			if (!wallTilePrefab)
			{
				wallTilePrefab = Resources.Load<GameObject>("Tiles/" + doorDirection + "Wall");
			}

			if (GetComponent<SpriteRenderer>())
			{
				GetComponent<SpriteRenderer>().enabled = false;
			}

			// Deactivating every child also hides the trigger and map sprite built in Start.
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}

			Vector3 vectorOffset = Vector3.right;

			Vector3 dir = Room_Manager.DirectionToVector(doorDirection);

			switch (doorDirection)
			{
				case Direction.None: break;

				case Direction.Up:
					// Up tiles go half a unit to either side and are parented to the door, then
					// lowered to local y -0.725.
					GameObject wallTile0 = Instantiate(wallTilePrefab, transform.position + vectorOffset * 0.5f, wallTilePrefab.transform.rotation);
					GameObject wallTile1 = Instantiate(wallTilePrefab, transform.position + vectorOffset * -0.5f, wallTilePrefab.transform.rotation);
					wallTile0.transform.parent = transform;
					wallTile1.transform.parent = transform;
					wallTile0.transform.localPosition = new Vector3(wallTile0.transform.localPosition.x, -0.725f, wallTile0.transform.localPosition.z);
					wallTile1.transform.localPosition = new Vector3(wallTile1.transform.localPosition.x, -0.725f, wallTile1.transform.localPosition.z);
					break;

				case Direction.Down:
					// Scaling by -0.5 and then 2.5 sets these four tiles 1.25 direction vectors
					// back, at x offsets 1.5, 0.5, -0.5 and -1.5; they are parented to the door's
					// parent, so hiding the door leaves them visible.
					dir *= -0.5f;
					Instantiate(wallTilePrefab, transform.position + vectorOffset * 1.5f + dir * 2.5f, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					Instantiate(wallTilePrefab, transform.position + vectorOffset * 0.5f + dir * 2.5f, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					Instantiate(wallTilePrefab, transform.position + vectorOffset * -0.5f + dir * 2.5f, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					Instantiate(wallTilePrefab, transform.position + vectorOffset * -1.5f + dir * 2.5f, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					break;

				case Direction.Left:
					// Left and Right build a column of five tiles at y offsets -1.5, 0, 1.5, 3 and
					// 4.5, set half a direction vector back.
					dir *= -0.5f;
					vectorOffset = Vector3.up * 1.5f;
					Instantiate(wallTilePrefab, transform.position - vectorOffset + dir, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					Instantiate(wallTilePrefab, transform.position + dir, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					Instantiate(wallTilePrefab, transform.position + vectorOffset + dir, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					Instantiate(wallTilePrefab, transform.position + vectorOffset * 2 + dir, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					Instantiate(wallTilePrefab, transform.position + vectorOffset * 3 + dir, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					break;

				case Direction.Right:
					dir *= -0.5f;
					vectorOffset = Vector3.up * 1.5f;
					Instantiate(wallTilePrefab, transform.position - vectorOffset + dir, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					Instantiate(wallTilePrefab, transform.position + dir, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					Instantiate(wallTilePrefab, transform.position + vectorOffset + dir, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					Instantiate(wallTilePrefab, transform.position + vectorOffset * 2 + dir, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					Instantiate(wallTilePrefab, transform.position + vectorOffset * 3 + dir, wallTilePrefab.transform.rotation).transform.parent = transform.parent;
					break;
			}
		}
	}

	private void Update()
	{
		// While the player stays within 4 units, SetLocked(false) runs every frame, replaying Open
		// and restarting the collider slide.
		if (proximity && Vector3.Distance(transform.position, playerTransform.position) < 4f)
		{
			SetLocked(false);
		}
	}
}
