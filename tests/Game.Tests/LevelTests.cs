/*
 * Runs the LevelTest scene through the Runner and checks the generated level. It covers doors and
 * tunnels, room depths, sealing a room while its enemies live, health-die drops, portals and the
 * boss portal, the speedrun timer's F11 and F12 keys, and restarting a level too small for its
 * depth. Generated loads a seeded scene and waits for Play.Generated. EnterPortal moves the hero's
 * transform straight to a doorway, because walking there would cross several rooms. Private state
 * is read by reflection, and destroyed objects are checked with Unity's ==, which treats them as
 * null.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Level generation, rooms, portals and the speedrun timer in LevelTest.</summary>
public class LevelTests
{
	/// <summary>LevelTest run until the generator has built the level (the timer starts then); a depth above 0 replaces maxRoomDepth.</summary>
	static Runner Generated(int maxRoomDepth = 0, int seed = 1)
	{
		// The seed goes to Play.Scene, so a given seed picks a given layout; LevelTests relies on
		// seed 34 for its room.
		Runner run = Play.Scene("LevelTest", seed);
		// Set before Play.Generated waits out the build. A value of 0 or less keeps the scene's
		// own maxRoomDepth.
		if (maxRoomDepth > 0) UnityEngine.Object.FindObjectOfType<WorldGenManager>().maxRoomDepth = maxRoomDepth;
		return Play.Generated(run);
	}

	/// <summary>The point three units inside a room from its door toward the given room, where the door's trigger sits.</summary>
	static Vector3 InsideDoorToward(Room_Manager room, Vector3 from)
	{
		// Picks the door nearest to from, inactive doors included; squared distances sort the same
		// as distances. A room with no doors makes First throw InvalidOperationException.
		Room_Door door = room.GetComponentsInChildren<Room_Door>(true).OrderBy(d => (d.transform.position - from).sqrMagnitude).First();
		// Steps back from the door by three times DirectionToVector of its direction, into the
		// room where the door's trigger is.
		return door.transform.position - Room_Manager.DirectionToVector(door.doorDirection) * 3;
	}

	static Portal PortalOf(GameObject room) => room.GetComponentInChildren<Portal>(true);

	static bool InRoom(Vector3 position, GameObject room) => room.GetComponent<Room_Manager>().RoomRect.Contains(position);

	/// <summary>Puts the hero in a portal room's doorway (the walk there crosses five rooms) and walks him onto its portal.</summary>
	static void EnterPortal(Runner run, GameObject room)
	{
		Transform hero = Manager.GetPlayer.transform;
		// Activated here because the hero arrives by teleport, without discovering the neighbour
		// that would otherwise wake this room.
		room.SetActive(true);
		Vector3 doorway = InsideDoorToward(room.GetComponent<Room_Manager>(), room.transform.position);
		// Keeps the hero's own z, so only his position in the plane changes.
		hero.position = new Vector3(doorway.x, doorway.y, hero.position.z);
		// The walk stops once the hero loses control, which is when the portal takes over.
		Play.WalkTo(run, PortalOf(room).transform.position, () => !Manager.GetPlayer.canMove);
	}

	[Fact]
	public void GenerationFillsEveryDoorDownToMaxDepthThenFreesTheHeroAndRollsThreePowers()
	{
		Runner run = Play.Scene("LevelTest");
		Player hero = Manager.GetPlayer;
		// 60 frames in, the level is still building and the hero is held in place.
		run.Run("60");
		Assert.False(hero.canMove);
		Play.Generated(run);
		Room_Manager[] rooms = Play.Rooms;

		// Every door, inactive ones included, either joins a tunnel or is disabled. A disabled
		// door must have a wall named after its direction plus (Clone) under the same parent.
		foreach (Room_Door door in rooms.SelectMany(r => r.GetComponentsInChildren<Room_Door>(true)))
		{
			Assert.True(door.doorAttached || door.doorDisabled);
			if (door.doorDisabled)
				Assert.Contains(door.transform.parent.GetComponentsInChildren<Transform>(true), t => t.name == door.doorDirection + "Wall(Clone)");
		}
		// Each room but the start came with one tunnel from its parent's door.
		GameObject[] tunnels = rooms.SelectMany(r => r.adjacentRooms).Where(a => a.name.StartsWith("Tunnel")).Distinct().ToArray();
		// adjacentRooms lists each tunnel in both rooms it joins, hence Distinct. Having one
		// tunnel fewer than rooms means the level is a tree grown from the start room.
		Assert.Equal(rooms.Length - 1, tunnels.Length);
		// A tunnel that turns off its line turns back onto it: every corner into a vertical leg has its corner out.
		int Corners(GameObject tunnel, string kind) => Enumerable.Range(0, tunnel.transform.childCount).Count(i => tunnel.transform.GetChild(i).name == kind);
		Assert.All(tunnels, t => Assert.Equal(Corners(t, "XY Corner"), Corners(t, "YX Corner")));
		// The rooms look for walls in a tunnel's way with their layer mask: it meets the start room's top wall.
		Assert.True(Physics.Raycast(new Vector3(-4, 0, 0), Vector3.up, 10, rooms[0].layerMask, QueryTriggerInteraction.Ignore));
		// Ordinary rooms reach exactly MaxDepth. Portal rooms all share one depth, the deepest of
		// any room, and Single throws if their depths differ.
		Assert.Equal(WorldGenManager.MaxDepth, rooms.Where(r => !r.IsPortalRoom).Max(r => r.roomDepth));
		Assert.Equal(rooms.Max(r => r.roomDepth), rooms.Where(r => r.IsPortalRoom).Select(r => r.roomDepth).Distinct().Single());

		// Treasure rooms are marked as such, so their doors switch the music to slow.
		Room_Manager[] treasure = rooms.Where(r => r.roomType == RoomType.Treasure).ToArray();
		Assert.NotEmpty(treasure);
		Assert.All(treasure.SelectMany(r => r.GetComponentsInChildren<Room_DoorTrigger>(true)), t => Assert.True(t.playSlowMusic));

		// Once generation ends, the hero is freed and the screen fades in.
		Assert.True(hero.canMove);
		Assert.True(Manager.FadeHandler.animator.GetCurrentAnimatorStateInfo(0).IsName("FadeIn"));
		// The head's three non-null dice effects must each be one of the DiceEffects prefabs in
		// Resources. Contains compares references, so each face must point at a loaded prefab
		// itself.
		EffectGroup[] faces = hero.currentHead.dieEffects.Where(e => e != null).ToArray();
		Assert.Equal(3, faces.Length);
		GameObject[] effects = Resources.LoadAll<GameObject>("DiceEffects/");
		Assert.All(faces, f => Assert.Contains(f.gameObject, effects));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void EnteringANormalRoomLocksItWakesItsEnemiesLaterAndTheLastDeathUnlocksIt()
	{
		using var log = new Play.Log();
		// Seed 34 puts a room with every walking kind, Tack included, next to the start room.
		Runner run = Generated(seed: 34);
		run.Run("5 Vertical=1", "40");
		// Only some enemy kinds have a private activated field. For the others GetField gives
		// null, and they are left out of wakers.
		FieldInfo activated(IEnemy e) => e.GetType().GetField("activated", BindingFlags.NonPublic | BindingFlags.Instance);
		// The ! on the Unity object is true when the room has no Room_EnemyHandler, including
		// inactive ones.
		Room_Manager room = Play.Rooms.First(r => r.roomDepth == 1 && r.enemiesInRoom > 0
			&& r.GetComponentsInChildren<Enemy_Tack>(true).Any() && !r.GetComponentInChildren<Room_EnemyHandler>(true));
		// The walk ends on the frame the room is discovered.
		Play.WalkTo(run, InsideDoorToward(room, Vector3.zero), () => room.isRoomDiscovered);

		Assert.True(room.isRoomDiscovered);
		Assert.All(room.doors, d => Assert.False(d.doorOpened));
		Assert.False(Manager.AllowTeleport);
		IEnemy[] enemies = room.GetComponentsInChildren<IEnemy>();
		Assert.Equal(room.enemiesInRoom, enemies.Length);
		IEnemy[] wakers = enemies.Where(e => activated(e) != null).ToArray();
		// Discovery wakes the enemies after a delay of 40 to 46 frames: they are still asleep at
		// 40 and awake 6 frames later.
		run.Run("40");
		Assert.All(wakers, e => Assert.False((bool)activated(e).GetValue(e)));
		run.Run("6");
		Assert.All(wakers, e => Assert.True((bool)activated(e).GetValue(e)));

		// The room opens only on its last death. With all enemies but the first killed, 10 frames
		// later it is still sealed and no door sound has played.
		foreach (IEnemy enemy in enemies.Skip(1)) enemy.Kill();
		run.Run("10");
		Assert.False(Manager.AllowTeleport);
		Assert.DoesNotContain("event:/Environment/DoorOpen", log.ToString());
		enemies[0].Kill();
		run.Run("10");
		Assert.All(room.doors, d => Assert.True(d.doorOpened));
		Assert.True(Manager.AllowTeleport);
		Assert.Contains("event:/Environment/DoorOpen", log.ToString());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void APortalLeadsToAnotherPortalRoomThenAnUnlinkedOneBecomesTheBossPortal()
	{
		Runner run = Generated();
		run.Run("5 Vertical=1", "40");
		Player hero = Manager.GetPlayer;
		GameObject first = WorldGenManager.PortalRooms[0];
		EnterPortal(run, first);
		// 150 frames carry the hero through the portal and give his control back.
		run.Run("150");
		Assert.Empty(EngineHost.Errors);

		Portal portal = PortalOf(first);
		// Exactly one other portal room must end up connected, the one the hero landed in. Single
		// throws if there are none or more than one.
		GameObject target = WorldGenManager.PortalRooms.Single(r => r != first && PortalOf(r).isConnected);
		Assert.True(portal.isConnected);
		Assert.True(InRoom(hero.transform.position, target));
		Assert.True(hero.canMove);
		Assert.Equal(1, PlayerPrefs.GetInt("PortalsEntered"));

		// A portal room left unlinked turns evil once it is awake (its neighbour's discovery wakes it).
		GameObject boss = WorldGenManager.PortalRooms.First(r => !PortalOf(r).isConnected);
		// Activated directly rather than through its neighbour. One frame is enough for an
		// unlinked portal room to turn evil.
		boss.SetActive(true);
		run.Run("1");
		// The evil room switches its volume to PP_Evil and places BossParticles on its portal,
		// while the linked room keeps PP_Cold.
		Assert.Equal("PP_Evil", boss.transform.Find("PostProcessVolume Cold").GetComponent<PostProcessVolume>().profile.name);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "BossParticles(Clone)" && p.transform.position == PortalOf(boss).transform.position);
		Assert.Equal("PP_Cold", target.transform.Find("PostProcessVolume Cold").GetComponent<PostProcessVolume>().profile.name);

		// Kept from before the trip, to show that the hero, camera and Manager survive the scene
		// load as the same objects.
		CameraController camera = Manager.GetCamera;
		Manager manager = Manager.m_instance;
		EnterPortal(run, boss);
		run.Run("200");
		// 200 frames after stepping onto the evil portal, the boss scene is active.
		Assert.Equal("Alex_boss_test", SceneManager.GetActiveScene().name);
		Assert.True(hero != null);
		Assert.Same(hero, Manager.GetPlayer);
		Assert.Same(camera, Manager.GetCamera);
		Assert.Same(manager, Manager.m_instance);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TheTimerShowsMinutesSecondsHundredthsF11TogglesItAndF12RestartsTheLevel()
	{
		Runner run = Play.Scene("LevelTest");
		SpeedRunTimer timer = Manager.SpeedRunTimer;
		TextMeshProUGUI text = timer.GetComponent<TextMeshProUGUI>();
		run.Run("30");
		// Until generation ends, the timer is stopped and its text is fully transparent.
		Assert.False(timer.running);
		Assert.Equal(Color.clear, text.color);
		Play.Generated(run);
		run.Run("89");
		// The clock reads minutes, seconds and hundredths. The pattern accepts 1.48 to 1.52 s, a
		// small margin around the 89 frames run since generation finished.
		Assert.Matches(@"^00:01:(4[89]|5[0-2])$", text.text);

		// F11 only shows or hides the text by switching its colour between white and clear; the
		// timer keeps running throughout.
		run.Run("1 F11");
		Assert.Equal(Color.white, text.color);
		run.Run("1", "1 F11");
		Assert.Equal(Color.clear, text.color);
		Assert.True(timer.running);

		// Kept to show that F12 destroys this WorldGenManager and loads a fresh level, whose new
		// timer waits for generation again.
		WorldGenManager level = WorldGenManager.instance;
		run.Run("1 F12", "1");
		Assert.Equal("LevelTest", SceneManager.GetActiveScene().name);
		Assert.True(level == null);
		Assert.True(timer == null);
		Assert.False(Manager.SpeedRunTimer.running);
		Assert.False(Manager.GetPlayer.canMove);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void F12WhilePausedRestartsIntoALevelThatBuildsWithTimeRunning()
	{
		Runner run = Play.Generated(Play.Scene("LevelTest"));
		// Escape pauses the game by setting timeScale to 0.
		run.Run("1 Escape", "1");
		Assert.Equal(0, Time.timeScale);
		// Restarting while paused must bring time back. The log holds exactly one game_start, and
		// 600 frames later the new level is built and timed.
		string log = Play.Captured(() => run.Run("1 F12", "600"));
		Assert.Single(log.Split('\n'), l => l.Contains("game_start"));
		Assert.Equal(1, Time.timeScale);
		Assert.True(Manager.SpeedRunTimer.running);
		Assert.True(Play.Rooms.Length > 20);
	}

	[Fact]
	public void AClearedRoomDropsAHealthDieOnlyWhenTheChanceRollsAndTheHeroIsHurt()
	{
		Runner run = Generated(maxRoomDepth: 1);
		Player hero = Manager.GetPlayer;
		// Needs at least three depth-1 rooms with enemies; otherwise rooms[2] throws.
		Room_Manager[] rooms = Play.Rooms.Where(r => r.roomDepth == 1 && r.enemiesInRoom > 0).ToArray();
		void Clear(Room_Manager room)
		{
			// DiscoverRoom seals the room as walking in would. Killing every enemy and waiting 10
			// frames clears it, which shows as teleport being allowed again.
			room.DiscoverRoom();
			run.Run("1");
			foreach (IEnemy enemy in room.GetComponentsInChildren<IEnemy>()) enemy.Kill();
			run.Run("10");
			Assert.True(Manager.AllowTeleport);
		}
		// Dropped dice are found by the clone name their spawn gives them.
		int Dice() => UnityEngine.Object.FindObjectsOfType<Item>().Count(i => i.name == "HealthDice(Clone)");

		// With a chance of 100, the drop depends only on the hero's health: none while unhurt, one
		// after a point of damage. With a chance of 0 there is none, even though he is still hurt.
		WorldGenManager.instance.healthDiceSpawnChance = 100;
		Clear(rooms[0]);
		Assert.Equal(0, Dice());
		hero.DealDamage(1, hero.gameObject, DamageType.Normal);
		Clear(rooms[1]);
		Assert.Equal(1, Dice());
		WorldGenManager.instance.healthDiceSpawnChance = 0;
		Clear(rooms[2]);
		Assert.Equal(1, Dice());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void APortalWithNoFreePartnerLinksOneWayAndReportsThePortalReached()
	{
		using var log = new Play.Log();
		Runner run = Generated(maxRoomDepth: 1);
		run.Run("5 Vertical=1", "40");
		GameObject room = WorldGenManager.PortalRooms[0];
		// As if every other portal had been used already.
		foreach (GameObject other in WorldGenManager.PortalRooms.Skip(1)) PortalOf(other).isConnected = true;
		EnterPortal(run, room);
		run.Run("150");

		// With no free partner, the portal still counts as connected and still sends the hero into
		// some portal room. Contains checks that without saying which one.
		Assert.True(PortalOf(room).isConnected);
		Assert.Contains(WorldGenManager.PortalRooms, r => InRoom(Manager.GetPlayer.transform.position, r));
		// Reaching a portal logs portal_reached with the deaths and kills counted so far, both 0
		// here.
		Assert.Matches(@"\[Analytics\] portal_reached deaths=0 kills=0 playtime=", log.ToString());
		Assert.Equal(1, PlayerPrefs.GetInt("PortalsEntered"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ALevelWithTooFewRoomsForItsDepthRestarts()
	{
		Runner run = Generated(maxRoomDepth: 1);
		WorldGenManager level = WorldGenManager.instance;
		// Enough rooms for depth 1 (5); against depth 20 (100) the same rooms are too few.
		level.maxRoomDepth = 20;
		// Running the spawn's end again with maxRoomDepth now 20 makes the built rooms too few.
		// Within 2 frames the scene reloads, with a new WorldGenManager and a stopped timer.
		WorldGenManager.FinishSpawn(Play.Rooms[0], 4, 4);
		run.Run("2");
		Assert.Equal("LevelTest", SceneManager.GetActiveScene().name);
		Assert.True(level == null);
		Assert.NotSame(level, WorldGenManager.instance);
		Assert.False(Manager.SpeedRunTimer.running);
		Assert.Empty(EngineHost.Errors);
	}
}
