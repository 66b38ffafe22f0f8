// Small parts placed in the level: the floor tiles, the start room's props (pillar, torch, geyser, spikes, music
// trigger) and the Arena, a room whose Room_EnemyHandler opens its doors once its own enemies are gone.
using AnimatorHelpers;
using UnityEngine;
using UnityEngine.Tilemaps;

public static partial class Scenes
{
	static TimedParticles steam;

	/// <summary>Tile assets (a tile palette would hold them) and the one sound clip loaded by path.</summary>
	static void RegisterParts()
	{
		var floor = Resource("Tiles/Floor", ScriptableObject.CreateInstance<RandomizedTile>());
		floor.sprites = new[] { Weighted("FloorPlain", 0.6f), Weighted("FloorCracked", 0.3f), Weighted("FloorMoss", 0.1f) };
		Resource("Tiles/FloorEdge", ScriptableObject.CreateInstance<FlippableTile>()).sprite = Blank("FloorEdge");
		Resource("Audio/Geyser", new AudioClip("Geyser"));

		// The geyser's steam: a looping burst with a child system, gone after its time.
		steam = Prefab("SteamBurst", typeof(ParticleSystem), typeof(TimedParticles)).GetComponent<TimedParticles>();
		Obj("Drops", steam.transform, typeof(ParticleSystem));
		foreach (ParticleSystem system in steam.GetComponentsInChildren<ParticleSystem>())
		{
			ParticleSystem.MainModule main = system.main;
			main.playOnAwake = false;
			main.loop = true;
		}
		steam.time = 1.5f;
		steam.fireOnStart = true;

		GameObject arena = EnemyRoom("Arena", Direction.Left, Direction.Right);
		GameObject doorHandler = Obj("DoorHandler", arena.transform, typeof(Room_DoorHandler));
		var enemyHandler = Obj("EnemyHandler", arena.transform, typeof(Room_EnemyHandler)).GetComponent<Room_EnemyHandler>();
		enemyHandler.transform.localPosition = new Vector3(-3, -2, 0);
		enemyHandler.enemiesToSpawn = new System.Collections.Generic.List<GameObject> { Resources.Load<EnemyGroup>("EnemyGroups/Chasers").enemiesToSpawn[0] };
		enemyHandler.enemiesInRoom = new System.Collections.Generic.List<GameObject>();
		enemyHandler.doorHandler = doorHandler;
		// A pit that swallows enemies (a solid box: DestroyOnEnterTrigger listens for collisions).
		GameObject pit = Obj("Pit", arena.transform, typeof(BoxCollider), typeof(DestroyOnEnterTrigger));
		pit.transform.localPosition = new Vector3(5, 4, 0);
		pit.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 4);
		var rubble = Obj("Rubble", arena.transform, typeof(SpriteRenderer), typeof(SpriteRandomizer)).GetComponent<SpriteRandomizer>();
		rubble.transform.localPosition = new Vector3(-5, 4, 0);
		rubble.sprites = new Sprite[0];
		rubble.useOldSystem = false;
		rubble.spriteContainers = new[] { Weighted("RubbleSmall", 0.7f), Weighted("RubbleBig", 0.2f), Weighted("RubbleBones", 0.1f) };
		Resource("Rooms/Arena", arena);
	}

	static RandomSpriteContainer Weighted(string sprite, float probability) =>
		new RandomSpriteContainer { sprite = Blank(sprite), probability = probability };

	/// <summary>The start room's floor tilemap and props.</summary>
	static void StartRoomParts(Transform room)
	{
		// The floor, one tile a unit, ringed by its edge.
		Tilemap floor = Obj("Floor", room, typeof(Tilemap)).GetComponent<Tilemap>();
		for (int x = -(int)RoomHalfWidth; x < RoomHalfWidth; x++)
			for (int y = -(int)RoomHalfHeight; y < RoomHalfHeight; y++)
			{
				bool edge = x == -RoomHalfWidth || x == RoomHalfWidth - 1 || y == -RoomHalfHeight || y == RoomHalfHeight - 1;
				floor.SetTile(new Vector3Int(x, y, 0), Resources.Load<TileBase>(edge ? "Tiles/FloorEdge" : "Tiles/Floor"));
			}

		// Drawn over the hero while he stands above its foot, under him below it.
		GameObject pillar = Obj("Pillar", room, typeof(SpriteRenderer), typeof(SpriteLayerSwapper));
		pillar.transform.localPosition = new Vector3(0, 3, 0);
		pillar.GetComponent<SpriteRenderer>().sprite = Blank("Pillar");

		GameObject torch = Obj("Torch", room, typeof(SpriteRenderer), typeof(Animator), typeof(AnimationDelayedStart));
		torch.transform.localPosition = new Vector3(-3, 5, 0);

		// Spikes hurt the hero and enemies standing on them; the sprite's alternative is the retracted spikes.
		GameObject spikes = Obj("Spikes", room, typeof(SpriteRenderer), typeof(SpriteSwapper), typeof(BoxCollider), typeof(HurtTrigger));
		spikes.transform.localPosition = new Vector3(-6, -4.5f, 0);
		spikes.GetComponent<SpriteRenderer>().sprite = Blank("Spikes");
		spikes.GetComponent<SpriteSwapper>().altSprite = Blank("SpikesRetracted");
		MakeTrigger(spikes, new Vector3(1, 1, 4));
		var hurt = spikes.GetComponent<HurtTrigger>();
		hurt.stringsToCompareTo = new[] { "Player", "Enemy" };
		hurt.source = DamageSource.neutral;

		GameObject music = Obj("MusicTrigger", room, typeof(BoxCollider), typeof(FMODTrigger));
		music.transform.localPosition = new Vector3(0, -4, 0);
		MakeTrigger(music, new Vector3(4, 2, 4));
		music.GetComponent<FMODTrigger>().param = "Intensity";
		music.GetComponent<FMODTrigger>().value = 1;

		// The geyser erupts as the level starts: entering Erupt spawns the steam, its events then throw a rock and play the sound.
		GameObject geyser = Obj("Geyser", room, typeof(SpriteRenderer), typeof(Animator), typeof(Animator_Spawner), typeof(AudioClipPlayer));
		geyser.transform.localPosition = new Vector3(5, -3, 0);
		geyser.GetComponent<Animator_Spawner>().objectArray = new[] { new AnimatorSpawnableObject { objectToSpawn = Prefab("GeyserRock", typeof(SpriteRenderer)), offset = new Vector3(0, 1, 0) } };
		geyser.GetComponent<AudioClipPlayer>().fmodEvent = "event:/Environment/Geyser";
		Animator animator = geyser.GetComponent<Animator>();
		var spawnSteam = ScriptableObject.CreateInstance<Animator_SpawnObject>();
		spawnSteam.objectToSpawn = steam.gameObject;
		spawnSteam.onEnter = true;
		animator.AddBehaviour("Erupt", spawnSteam);
		animator.AddEvent("Erupt", 0.5f, "SpawnObject", 0);
		animator.AddEvent("Erupt", 0.5f, "PlayClip");
		animator.defaultState = "Erupt";
	}
}
