/*
 * Moves the player between rooms on trigger entry. On first use it links to a random unconnected
 * portal in WorldGenManager.PortalRooms, then activates and discovers that room. The player then
 * jumps, is lerped onto destination, and is handed to Player.TriggerTeleport toward the linked
 * portal's exit. A successful link goes both ways, so the partner sends the player back. Once
 * PortalsEntered is nonzero, an unconnected portal that updates becomes a boss portal, which loads
 * a scene after the jump.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Analytics;

public class Portal : MonoBehaviour {

	public Transform destination;
	public Transform exit;

	public Sprite LitSprite;

	private Transform player;

	private Portal connectedPortal;
	public bool isConnected;
	public bool isActivated;
	private bool isBossPortal;

	/// <summary>
	/// Blocks re-entry while the routine runs; cleared at its end.
	/// </summary>
	private bool triggered;

	private void OnTriggerEnter(Collider collision)
	{
		if(!triggered && collision.GetComponent<Player>())
		{
			triggered = true;
			StartCoroutine(TeleportRoutine());
		}
	}

	IEnumerator TeleportRoutine()
	{
		GetComponent<Animator>().Play("Active");
		Manager.GetPlayer.currentHead.hideHead = true;
		Manager.GetPlayer.canMove = false;
		Manager.GetCamera.TimedLook(1,transform.position,1.5f);
		yield return new WaitForEndOfFrame();
		if(connectedPortal == null)
		{
			bool roomSet = false;
			// Up to 50 random picks look for a free portal other than this one; repeated or
			// unsuitable picks are simply retried.
			for (int i = 0; i < 50; i++)
			{
				int randomRoomIndex = Random.Range(0, WorldGenManager.PortalRooms.Count);
				Portal connectPortal = WorldGenManager.PortalRooms[randomRoomIndex].GetComponentInChildren<Portal>(true);
				if (!connectPortal.isConnected && connectPortal != this)
				{
					connectedPortal = connectPortal;
					isConnected = true;
					connectPortal.connectedPortal = this;
					connectPortal.isConnected = true;
					roomSet = true;

					WorldGenManager.PortalRooms[randomRoomIndex].SetActive(true);
					WorldGenManager.PortalRooms[randomRoomIndex].GetComponent<Room_Manager>().DiscoverRoom();
                    break;
				}
			}

			// When no free portal is found, this one links one way to any random portal, possibly
			// a connected one, and the partner's own link is left as it is.
			if (!roomSet)
			{
				int randomRoomIndex = Random.Range(0, WorldGenManager.PortalRooms.Count);
				Portal connectPortal = WorldGenManager.PortalRooms[randomRoomIndex].GetComponentInChildren<Portal>(true);
				WorldGenManager.PortalRooms[randomRoomIndex].SetActive(true);
				connectedPortal = connectPortal;
				isConnected = true;

				if (!isBossPortal)
				{
					int killCount = PlayerPrefs.HasKey("Kills") ? PlayerPrefs.GetInt("Kills") : 0;
					int deathCount = PlayerPrefs.HasKey("Deaths") ? PlayerPrefs.GetInt("Deaths") : 0;
					AnalyticsEvent.Custom("portal_reached", new Dictionary<string, object> { { "playtime", Time.time }, { "deaths", deathCount }, { "kills", killCount } });
				}
            }
		}

		if (isBossPortal)
		{
			int killCount = PlayerPrefs.HasKey("Kills") ? PlayerPrefs.GetInt("Kills") : 0;
			int deathCount = PlayerPrefs.HasKey("Deaths") ? PlayerPrefs.GetInt("Deaths") : 0;
			AnalyticsEvent.Custom("boss_reached", new Dictionary<string, object> { { "playtime", Time.time }, { "deaths", deathCount }, { "kills", killCount }});
			// The partner's exit is moved to a fixed world point before the teleport targets it.
			connectedPortal.exit.position = new Vector3(6,-33,-0.5f);
		}

		float time = 0;
		float maxTime = 0.4f;
		Transform player = Manager.GetPlayer.transform;
		Vector3 pos = player.position;

		Manager.GetPlayer.animator.Play("Jump");
		yield return new WaitForSeconds(0.2f);
		// The teleport starts while the jump lerp below is still running; its 20% pause overlaps
		// the lerp.
		Manager.GetPlayer.TriggerTeleport(1, connectedPortal.exit);
		while (time < maxTime)
		{
			player.position = Vector3.Lerp(pos, destination.position, time / maxTime);
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		player.position = new Vector3(player.position.x, player.position.y, -0.75f);

		PlayerPrefs.SetInt("PortalsEntered", PlayerPrefs.GetInt("PortalsEntered") + 1);
		PlayerPrefs.Save();

		yield return new WaitForSeconds(1.5f);
		if (isBossPortal)
		{
			Manager.GetCamera.SetFmodParameter("Boss", 1);
			Manager.LoadLevel("Alex_boss_test", false);
		}
		Manager.GetPlayer.currentHead.hideHead = false;
		triggered = false;
	}

	// Update is called once per frame
	void Update () {
		// A missing PortalsEntered key reads as 0. Setting isBossPortal stops this conversion from
		// running again.
		if (PlayerPrefs.GetInt("PortalsEntered") != 0 && !isConnected && !isBossPortal)
		{
			isBossPortal = true;
			CreateBossPortal();
		}
	}

	void CreateBossPortal()
	{
		Instantiate(Resources.Load("BossParticles"), transform.position, Quaternion.identity);
		transform.parent.Find("PostProcessVolume Cold").GetComponent<PostProcessVolume>().profile = Resources.Load<PostProcessProfile>("PP_Evil");
	}
}
