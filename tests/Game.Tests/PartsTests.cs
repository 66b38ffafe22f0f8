using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

/// <summary>Tiles, sprites and small behaviours, where LevelTest places them.</summary>
public class PartsTests
{
	/// <summary>Runs frames until the level (seed 39, which places an Arena) is built and the hero freed (a touch of input then wakes him).</summary>
	static Runner Level()
	{
		return Play.Generated(Play.Scene("LevelTest", 39), "1 Horizontal=1", "30");
	}

	[Fact]
	public void StartRoomPropsSpawnAnimateAndSwapAroundTheHero()
	{
		Runner run = null;
		string log = Play.Captured(() =>
		{
			run = Play.Scene("LevelTest");
			run.Run("1");
		});
		// Entering Erupt spawned the steam (Animator_SpawnObject), which fires its systems and its child's.
		GameObject steam = GameObject.Find("SteamBurst(Clone)");
		Assert.True(steam.GetComponent<ParticleSystem>().isPlaying);
		Assert.True(steam.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
		Assert.Null(GameObject.Find("GeyserRock(Clone)"));
		log += Play.Captured(() => run.Run("30"));
		// The events at 0.5 s: Animator_Spawner throws the rock one unit up, AudioClipPlayer plays the sound.
		Transform geyser = Runner.Find("StartRoom/Geyser").transform;
		Assert.Equal(geyser.position + Vector3.up, GameObject.Find("GeyserRock(Clone)").transform.position);
		Assert.Contains("[FMOD] event:/Environment/Geyser", log);

		// The torch waits 0.3 to 1.2 s, then starts at a speed of its own.
		Animator torch = Play.Get<Animator>("StartRoom/Torch");
		run.Run("60");
		Assert.True(steam);
		Assert.True(torch.GetBool("Go"));
		Assert.InRange(torch.speed, 0.6f, 1.1f);
		// TimedParticles: gone once its 1.5 s are up.
		run.Run("10");
		Assert.False(steam);

		Play.Generated(run, "1 Vertical=1", "30");
		// The pillar (foot at y 3) draws under the hero (order 0) below it and over him above it.
		SpriteRenderer pillar = Play.Get<SpriteRenderer>("StartRoom/Pillar");
		Assert.Equal(-4, pillar.sortingOrder);
		run.Run("30 Vertical=1");
		Assert.True(Manager.GetPlayer.transform.position.y > 3);
		Assert.Equal(4, pillar.sortingOrder);
		run.Run("30 Vertical=-1");
		Assert.Equal(-4, pillar.sortingOrder);

		// SpriteSwapper: the spikes retract and come back.
		var spikes = Play.Get<SpriteSwapper>("StartRoom/Spikes");
		spikes.SwapSprite(true);
		Assert.Equal("SpikesRetracted", spikes.GetComponent<SpriteRenderer>().sprite.name);
		spikes.SwapSprite(false);
		Assert.Equal("Spikes", spikes.GetComponent<SpriteRenderer>().sprite.name);

		// The start room's tilemap: each floor cell got one of the floor tile's sprites; the flippable edge left the tile data empty.
		Tilemap floor = Play.Get<Tilemap>("StartRoom/Floor");
		var sprites = Enumerable.Range(-7, 14).SelectMany(x => Enumerable.Range(-5, 10).Select(y => floor.GetSprite(new Vector3Int(x, y, 0)).name)).ToList();
		Assert.Equal(new[] { "FloorCracked", "FloorMoss", "FloorPlain" }, sprites.Distinct().OrderBy(s => s));
		Assert.True(sprites.Count(s => s == "FloorPlain") > sprites.Count(s => s == "FloorMoss"));
		Assert.Null(floor.GetSprite(new Vector3Int(-8, 0, 0)));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void StartRoomAndArenaTriggersHurtPlayMusicAndOpenTheArenaOnceItsEnemiesAreGone()
	{
		Runner run = Level();
		Player hero = Manager.GetPlayer;
		GameObject crosshair = Play.Get<CrosshairHandler>("Manager/CrosshairHandler").crosshair;
		run.Run("mouse 300 200", "1 Fire1");
		Assert.Equal(new Vector3(300, 200, 0), crosshair.transform.position);
		Assert.True(crosshair.GetComponent<UnityEngine.UI.Image>().color.g < 0.5f);

		// The music trigger (0, -4) sets its parameter once; the spikes (-6, -4.5) hurt the hero.
		Play.WalkTo(run, new Vector3(0, -4));
		Assert.Equal(1, Play.Music("Intensity"));
		Manager.GetCamera.SetFmodParameter("Intensity", 0);
		Play.WalkTo(run, new Vector3(-6, -4.3f));
		run.Run("8");
		Assert.Equal(3, hero.Health);
		Play.WalkTo(run, new Vector3(0, -4));
		Assert.Equal(0, Play.Music("Intensity"));

		// The nearest Arena: its door trigger locks it and sets the music to fast.
		Room_Manager arena = Play.Rooms
			.Where(r => r.name == "Arena(Clone)" && r.gameObject.activeSelf).OrderBy(r => r.transform.position.magnitude).First();
		Manager.GetCamera.SetFmodParameter("Slow", 1);
		Transform doorTrigger = arena.GetComponentsInChildren<Room_DoorTrigger>().OrderBy(t => t.transform.position.magnitude).First().transform;
		string log = Play.Captured(() => Play.WalkTo(run, doorTrigger.position));
		Assert.Contains("[FMOD] event:/Environment/DoorClose", log);
		Assert.True(arena.isRoomDiscovered);
		Assert.Equal(0, Play.Music("Slow"));
		Room_Door[] doors = arena.GetComponentsInChildren<Room_Door>();
		Assert.All(doors, d => Assert.False(d.doorOpened));

		// The knives: one damage per particle hit on an enemy, none on a wall.
		Transform handler = arena.transform.Find("EnemyHandler");
		GameObject chaser = handler.GetChild(0).gameObject;
		ParticleSystem knives = hero.GetComponentInChildren<KnifeUltimate>().GetComponent<ParticleSystem>();
		knives.AddCollisionEvent(chaser);
		knives.AddCollisionEvent(chaser);
		knives.AddCollisionEvent(doors[0].gameObject);
		Assert.Equal(1, chaser.GetComponent<Damageable>().health);

		// Pushed into the pit, the handler's only enemy is gone and the doors open.
		chaser.transform.position = arena.transform.Find("Pit").position;
		run.Run("2");
		Assert.False(chaser);
		Assert.Equal(0, handler.childCount);
		Assert.All(doors, d => Assert.True(d.doorOpened && !d.GetComponent<Collider>().enabled));

		// Sounds load by path; the boss's title grows in, stays and goes.
		Assert.Equal("Geyser", Audio.GetClip("Audio/Geyser").name);
		Assert.Null(Audio.GetClip("Audio/Nothing"));
		Manager.ShowTextOnScreen(1, new Vector3(960, 800, 0), "ARENA", 120);
		var title = Manager.m_instance.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Single(t => t.text == "ARENA");
		run.Run("40");
		Assert.Equal(Vector3.one, title.transform.localScale);
		Assert.Equal(120, title.fontSize);
		run.Run("60");
		Assert.False(title);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void EnemiesFlashRedWhenHitAndFadeOutWhenHidden()
	{
		Runner run = Play.Scene("LevelTest");
		GameObject chaser = UnityEngine.Object.Instantiate(Resources.Load<EnemyGroup>("EnemyGroups/Chasers").enemiesToSpawn[0], new Vector3(50, 50, 0), Quaternion.identity);
		run.Run("1");
		var colors = chaser.GetComponent<SpriteColorAnimator>();
		// Not yet woken, the chaser shrugs off normal hits; special ones (the knives) still land.
		chaser.GetComponent<Damageable>().DealDamage(1, Manager.GetPlayer.gameObject, DamageType.Special);
		Assert.Equal(Color.red, colors.renderer.color);
		run.Run("30");
		Assert.Equal(Color.white.g, colors.renderer.color.g, 1);
		colors.hideSprites = true;
		run.Run("30");
		Assert.Equal(0, colors.renderer.color.a, 2);
		Assert.Equal(0, colors.shadowRenderer.color.a, 2);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void WeightedPicksFollowTheWeights()
	{
		Play.Scene("LevelTest");
		RandomizedTile floor = Resources.Load<RandomizedTile>("Tiles/Floor");
		var data = new TileData();
		var tiles = Enumerable.Range(0, 3000).Select(_ =>
		{
			floor.GetTileData(Vector3Int.zero, new ITilemap(), ref data);
			return data.sprite.name;
		}).ToList();
		Assert.InRange(tiles.Count(s => s == "FloorPlain"), 1650, 1950);
		Assert.InRange(tiles.Count(s => s == "FloorCracked"), 750, 1050);
		Assert.InRange(tiles.Count(s => s == "FloorMoss"), 200, 400);

		// The Arena's rubble, placed 2000 times.
		GameObject rubble = Resources.Load<GameObject>("Rooms/Arena").transform.Find("Rubble").gameObject;
		var placed = Enumerable.Range(0, 2000).Select(_ => UnityEngine.Object.Instantiate(rubble).GetComponent<SpriteRenderer>()).ToList();
		EngineHost.Step();
		Assert.InRange(placed.Count(r => r.sprite.name == "RubbleSmall"), 1280, 1520);
		Assert.InRange(placed.Count(r => r.sprite.name == "RubbleBig"), 300, 500);
		Assert.InRange(placed.Count(r => r.sprite.name == "RubbleBones"), 120, 280);
		Assert.All(placed, r => Assert.Null(r.GetComponent<SpriteRandomizer>()));
		Assert.Empty(EngineHost.Errors);
	}
}
