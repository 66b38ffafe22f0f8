// The dungeon (LevelTest): the world generator, the start room, and the prefabs and Resources the level
// loads: rooms, tunnels and wall tiles, enemies and their groups, dice effects, items and the small UI pieces.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public static partial class Scenes
{
	// Rooms are 16 x 12 units, doors in the middle of their walls; the generator's door offsets (5 to 8 units)
	// then keep neighbours apart.
	const float RoomHalfWidth = 8, RoomHalfHeight = 6;

	static void RegisterLevel()
	{
		EngineHost.RegisterScene("LevelTest", BuildLevel);

		foreach (string sprite in new[] { "Dark", "RoomMap", "Standard" }) Resource(sprite, Blank(sprite));
		Resource("PP_Evil", new PostProcessProfile("PP_Evil"));
		Resource("BossParticles", OneShotParticles("BossParticles"));
		Resource("P_Debris", LoopingParticles("P_Debris"));
		Resource("P_TackPrepare", OneShotParticles("P_TackPrepare"));

		Resource("UI/UIDice", Prefab("UIDice", typeof(Image)));
		GameObject popup = Prefab("AbilityPopup", typeof(Image), typeof(Animator));
		Obj("Text", popup.transform, typeof(TextMeshProUGUI));
		Resource("UI/AbilityPopup", popup);

		GameObject floor = Prefab("Floor");
		var walls = new GameObject[4];
		foreach (Direction dir in new[] { Direction.Up, Direction.Down, Direction.Left, Direction.Right })
		{
			walls[(int)dir - 1] = Resource("Tiles/" + dir + "Wall", WallTile(dir + "Wall"));
		}
		var tunnel = Prefab("Tunnel", typeof(Room_TunnelSpawner)).GetComponent<Room_TunnelSpawner>();
		tunnel.frontwall = walls[0];
		tunnel.backwall = walls[1];
		tunnel.leftwall = walls[2];
		tunnel.rightwall = walls[3];
		tunnel.floor = floor;
		Resource("Tunnel", tunnel.gameObject);

		RegisterEnemies();
		RegisterDiceEffects();
		RegisterItems();
		RegisterRooms();
		RegisterParts();
	}

	/// <summary>The hero, camera and UI, the world generator, and the start room it grows the level from.</summary>
	static void BuildLevel()
	{
		BuildHeroAndUI();
		var worldGen = Obj("WorldGenManager", null, typeof(WorldGenManager)).GetComponent<WorldGenManager>();
		// maxRooms only weighs the treasure chance (0 would free the hero while the level is still growing).
		worldGen.maxRooms = 40;
		worldGen.maxTreasureRooms = 2;
		GameObject start = Obj("StartRoom", null, typeof(Room_Manager));
		RoomShell(start, Direction.Up, Direction.Down, Direction.Left, Direction.Right);
		start.GetComponent<Room_Manager>().spawnEnemies = false;
		StartRoomParts(start.transform);
	}

	// ---- rooms ----

	static void RegisterRooms()
	{
		Resource("Rooms/HallH", EnemyRoom("HallH", Direction.Left, Direction.Right));
		Resource("Rooms/HallV", EnemyRoom("HallV", Direction.Up, Direction.Down));
		Resource("Rooms/TeeUp", EnemyRoom("TeeUp", Direction.Left, Direction.Right, Direction.Up));
		Resource("Rooms/TeeDown", EnemyRoom("TeeDown", Direction.Left, Direction.Right, Direction.Down));
		Resource("Rooms/TeeLeft", EnemyRoom("TeeLeft", Direction.Up, Direction.Down, Direction.Left));
		Resource("Rooms/TeeRight", EnemyRoom("TeeRight", Direction.Up, Direction.Down, Direction.Right));
		GameObject turretRoom = EnemyRoom("TurretHall", Direction.Left, Direction.Right);
		Turret(turretRoom.transform, new Vector3(0, RoomHalfHeight - 1, 0), Enemy_Turret.Direction.Down);
		Resource("Rooms/TurretHall", turretRoom);

		// One single-door treasure and portal room per direction, so every free door finds one.
		foreach (Direction dir in new[] { Direction.Up, Direction.Down, Direction.Left, Direction.Right })
		{
			GameObject treasure = Prefab("Treasure" + dir, typeof(Room_Manager));
			RoomShell(treasure, dir);
			GameObject reward = Obj("RewardDice", treasure.transform, typeof(RewardDice), typeof(BoxCollider));
			MakeTrigger(reward, new Vector3(3, 3, 4));
			Resource("TreasureRooms/Treasure" + dir, treasure);
			Resource("PortalRooms/Portal" + dir, PortalRoom("Portal" + dir, dir));
		}
	}

	/// <summary>
	/// A room's walls and doors: one wall per side (two around a door), colliders whose positions span the
	/// room for Room_Manager.GenerateRoomRect; each door a Room_Door with its collider and animated sprite.
	/// </summary>
	static void RoomShell(GameObject room, params Direction[] doors)
	{
		foreach (Direction side in new[] { Direction.Up, Direction.Down, Direction.Left, Direction.Right })
		{
			bool vertical = side == Direction.Left || side == Direction.Right;
			float half = vertical ? RoomHalfHeight : RoomHalfWidth;
			Vector3 edge = Room_Manager.DirectionToVector(side);
			edge = new Vector3(edge.x * RoomHalfWidth, edge.y * RoomHalfHeight, 0);
			Vector3 along = vertical ? Vector3.up : Vector3.right;
			if (Array.IndexOf(doors, side) < 0)
			{
				Wall(room.transform, side + " Wall", edge, half * 2, vertical);
				continue;
			}
			float length = half - 1.5f;
			Wall(room.transform, side + " Wall A", edge - along * (1.5f + length / 2), length, vertical);
			Wall(room.transform, side + " Wall B", edge + along * (1.5f + length / 2), length, vertical);

			GameObject door = Obj("Door " + side, room.transform, typeof(Room_Door), typeof(BoxCollider));
			door.transform.localPosition = edge;
			door.GetComponent<Room_Door>().doorDirection = side;
			door.GetComponent<BoxCollider>().size = vertical ? new Vector3(1, 3, 4) : new Vector3(3, 1, 4);
			Obj("Sprite", door.transform, typeof(SpriteRenderer), typeof(Animator));
		}
	}

	static void Wall(Transform room, string name, Vector3 position, float length, bool vertical)
	{
		GameObject wall = Obj(name, room, typeof(BoxCollider));
		wall.transform.localPosition = position;
		wall.GetComponent<BoxCollider>().size = vertical ? new Vector3(1, length, 4) : new Vector3(length, 1, 4);
	}

	/// <summary>A normal room: its doors and spawn points for melee and ranged enemies.</summary>
	static GameObject EnemyRoom(string name, params Direction[] doors)
	{
		GameObject room = Prefab(name, typeof(Room_Manager));
		RoomShell(room, doors);
		SpawnPoint(room.transform, new Vector3(-4, 2, 0), EnemyType.Melee);
		SpawnPoint(room.transform, new Vector3(4, -2, 0), EnemyType.Melee);
		SpawnPoint(room.transform, new Vector3(0, 3, 0), EnemyType.Ranged);
		return room;
	}

	static void SpawnPoint(Transform room, Vector3 position, EnemyType type)
	{
		var point = Obj(type + " SpawnPoint", room, typeof(Room_SpawnPoint)).GetComponent<Room_SpawnPoint>();
		point.transform.localPosition = position;
		point.spawnRadius = 1.5f;
		point.typeToSpawn = new[] { type };
	}

	/// <summary>A dead end with a portal (its destination and exit) and the "PostProcessVolume Cold" beside it.</summary>
	static GameObject PortalRoom(string name, Direction door)
	{
		GameObject room = Prefab(name, typeof(Room_Manager));
		RoomShell(room, door);
		GameObject portalObject = Obj("Portal", room.transform, typeof(Portal), typeof(Animator), typeof(BoxCollider));
		MakeTrigger(portalObject, new Vector3(2, 2, 4));
		var portal = portalObject.GetComponent<Portal>();
		portal.destination = Obj("Destination", portalObject.transform).transform;
		portal.exit = Obj("Exit", portalObject.transform).transform;
		// The exit lies toward the door, out of the portal's trigger.
		portal.exit.localPosition = Room_Manager.DirectionToVector(door) * 3;
		Obj("PostProcessVolume Cold", room.transform, typeof(PostProcessVolume)).GetComponent<PostProcessVolume>().profile = new PostProcessProfile("PP_Cold");
		return room;
	}

	/// <summary>A wall or door-closing tile: a collider with its sprite as child 0 (Room_TunnelSpawner hides it).</summary>
	static GameObject WallTile(string name)
	{
		GameObject tile = Prefab(name, typeof(BoxCollider));
		tile.GetComponent<BoxCollider>().size = new Vector3(1, 1.5f, 4);
		Obj("Sprite", tile.transform, typeof(SpriteRenderer));
		return tile;
	}

	static void MakeTrigger(GameObject go, Vector3 size)
	{
		var box = go.GetComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
	}

	static GameObject LoopingParticles(string name) => Prefab(name, typeof(ParticleSystem));

	// ---- enemies ----

	static GameObject enemyBullet;

	static void RegisterEnemies()
	{
		enemyBullet = Prefab("EnemyBullet", typeof(Projectile), typeof(Rigidbody), typeof(CapsuleCollider));
		// Tagged as the scripts expect of enemy projectiles (ExplosionEffect flags them, ApplyPoisonEffect skips them).
		enemyBullet.tag = "Enemy";
		// Lying along z, deep enough to meet the hero whatever height it is fired from.
		var bulletCollider = enemyBullet.GetComponent<CapsuleCollider>();
		bulletCollider.radius = 0.2f;
		bulletCollider.height = 4;
		bulletCollider.direction = 2;
		bulletCollider.isTrigger = true;
		enemyBullet.GetComponent<Projectile>().speed = 6;
		enemyBullet.GetComponent<Projectile>().lifeTime = 3;

		GameObject deathParticles = OneShotParticles("EnemyDeathParticles");

		GameObject chaserObject = Enemy("Enemy_Chaser", typeof(Enemy_Chaser), 3, true);
		var chaser = chaserObject.GetComponent<Enemy_Chaser>();
		chaser.deathParticles = deathParticles;
		chaser.deathEvent = "event:/Enemies/Chaser/Death";
		chaser.detectEvent = "event:/Enemies/Chaser/Detect";

		GameObject rangedObject = Enemy("Enemy_Ranged", typeof(Enemy_Ranged), 3, true);
		var ranged = rangedObject.GetComponent<Enemy_Ranged>();
		ranged.deathParticles = deathParticles;
		ranged.bullet = enemyBullet;
		ranged.aggroRange = 9;
		ranged.shootRange = 6;
		ranged.speed = 3;
		ranged.shootOffset = new Vector3(0.3f, 0.2f, 0);
		ranged.deathEvent = "event:/Enemies/Ranged/Death";
		ranged.shootEvent = "event:/Enemies/Ranged/Shoot";
		// The shot: 1 spawns the projectile, 2 ends it (Enemy_Ranged stays in "shooting" until then).
		Animator rangedAnimator = rangedObject.GetComponentInChildren<Animator>();
		rangedAnimator.AddEvent("Shoot", 0.3f, "AnimationFinished", 1);
		rangedAnimator.AddEvent("Shoot", 0.6f, "AnimationFinished", 2);

		GameObject tackObject = Enemy("Enemy_Tack", typeof(Enemy_Tack), 4, true);
		var tack = tackObject.GetComponent<Enemy_Tack>();
		tack.deathParticles = deathParticles;
		tack.deathEvent = "event:/Enemies/Tack/Death";
		tack.detectEvent = "event:/Enemies/Tack/Detect";
		tack.prepareEvent = "event:/Enemies/Tack/Prepare";
		// Detect: 0 dives, 1 goes underground; Attack: 2 is the damage frame.
		Animator tackAnimator = tackObject.GetComponentInChildren<Animator>();
		tackAnimator.AddEvent("Detect", 0.3f, "AnimationFinished", 0);
		tackAnimator.AddEvent("Detect", 0.4f, "AnimationFinished", 1);
		tackAnimator.AddEvent("Attack", 0.2f, "AnimationFinished", 2);

		// The hopper hops with a Rigidbody2D; its 3D collider is what bullets and the hero touch.
		GameObject hopperObject = Enemy("Enemy_Hopper", typeof(Enemy_Hopper), 2, false);
		var hopperBody = hopperObject.AddComponent<Rigidbody2D>();
		hopperBody.gravityScale = 0;
		hopperBody.drag = 5;
		hopperObject.GetComponent<Enemy_Hopper>().deathParticles = deathParticles;

		Resource("EnemyGroups/Chasers", EnemyGroup("Chasers", chaserObject, chaserObject, chaserObject));
		Resource("EnemyGroups/Rangers", EnemyGroup("Rangers", rangedObject, rangedObject));
		Resource("EnemyGroups/Tacks", EnemyGroup("Tacks", tackObject, chaserObject));
		Resource("EnemyGroups/Hoppers", EnemyGroup("Hoppers", hopperObject, hopperObject, hopperObject));
		Resource("EnemyGroups/Mixed", EnemyGroup("Mixed", chaserObject, rangedObject, tackObject, hopperObject));
	}

	/// <summary>
	/// An enemy: tagged Enemy, the script, Damageable, a collider the hero and bullets touch, a "Sprite" child
	/// (renderer, animator, animation event relay) and a "DropShadow"; walkers also get a Rigidbody, Movable
	/// and a NavMeshAgent.
	/// </summary>
	static GameObject Enemy(string name, Type script, int health, bool walker)
	{
		GameObject enemy = Prefab(name, script, typeof(Damageable), typeof(BoxCollider), typeof(SpriteColorAnimator));
		enemy.tag = "Enemy";
		enemy.GetComponent<Damageable>().maxHealth = health;
		enemy.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 4);
		GameObject sprite = Obj("Sprite", enemy.transform, typeof(SpriteRenderer), typeof(Animator), typeof(Enemy_AnimationEventHandler));
		GameObject shadow = Obj("DropShadow", enemy.transform, typeof(SpriteRenderer));
		var colorAnimator = enemy.GetComponent<SpriteColorAnimator>();
		colorAnimator.renderer = sprite.GetComponent<SpriteRenderer>();
		colorAnimator.shadowRenderer = shadow.GetComponent<SpriteRenderer>();
		if (walker)
		{
			var body = enemy.AddComponent<Rigidbody>();
			body.drag = 10;
			enemy.AddComponent<Movable>().rigidbody = body;
			enemy.AddComponent<NavMeshAgent>();
		}
		return enemy;
	}

	static GameObject EnemyGroup(string name, params GameObject[] enemies)
	{
		GameObject group = Prefab(name, typeof(EnemyGroup));
		group.GetComponent<EnemyGroup>().enemiesToSpawn = enemies;
		return group;
	}

	/// <summary>A wall turret firing the enemy bullet along its direction until its room is clear.</summary>
	static void Turret(Transform room, Vector3 position, Enemy_Turret.Direction direction)
	{
		GameObject turretObject = Obj("Enemy_Turret", room, typeof(SpriteRenderer), typeof(Animator), typeof(Enemy_Turret));
		turretObject.transform.localPosition = position;
		var turret = turretObject.GetComponent<Enemy_Turret>();
		turret.bulletPrefab = enemyBullet.GetComponent<Projectile>();
		turret.direction = direction;
		turret.startSprites = new System.Collections.Generic.List<Sprite> { Blank("TurretUp"), Blank("TurretLeft"), Blank("TurretRight"), Blank("TurretDown") };
		turret.turretShootParticles = OneShotParticles("TurretShootParticles");
	}

	// ---- dice effects and items ----

	static EffectGroup explosionGroup;

	static void RegisterDiceEffects()
	{
		var explosion = Prefab("ExplosionEffect", typeof(ExplosionEffect)).GetComponent<ExplosionEffect>();
		explosion.particles = OneShotParticles("ExplosionParticles");
		explosion.explodeColor = new Color(1, 0.5f, 0, 1);
		explosion.triggerEvent = "event:/Dice/Explosion";
		explosionGroup = Resource("DiceEffects/Explosion", EffectGroupPrefab("Explosion", explosion.gameObject)).GetComponent<EffectGroup>();

		var poison = Prefab("ApplyPoisonEffect", typeof(ApplyPoisonEffect)).GetComponent<ApplyPoisonEffect>();
		poison.particles = OneShotParticles("PoisonParticles");
		poison.explodeColor = Color.green;
		Resource("DiceEffects/Poison", EffectGroupPrefab("Poison", poison.gameObject));

		var expunge = Prefab("ExpungeEffect", typeof(ExpungeEffect)).GetComponent<ExpungeEffect>();
		expunge.particles = OneShotParticles("ExpungeParticles");
		expunge.chargeParticles = OneShotParticles("ExpungeChargeParticles");
		expunge.enemyHitParticles = OneShotParticles("ExpungeHitParticles");
		expunge.explodeColor = new Color(0.6f, 0, 1, 1);
		Resource("DiceEffects/Expunge", EffectGroupPrefab("Expunge", expunge.gameObject));

		var arc = Prefab("ArcEffect", typeof(ArcEffect)).GetComponent<ArcEffect>();
		arc.arcPrefab = LoopingParticles("ArcParticles");
		arc.arcEndPrefab = LoopingParticles("ArcEndParticles");
		arc.thunderStrike = ThunderStrike("ThunderStrike", 2);
		arc.alternateThunderStrike = ThunderStrike("BigThunderStrike", 5);
		arc.startArc = "event:/Dice/ArcStart";
		arc.stopArc = "event:/Dice/ArcStop";
		Resource("DiceEffects/Thunder", EffectGroupPrefab("Thunder", arc.gameObject));
	}

	/// <summary>An EffectGroup prefab: its effect prefabs (instantiated as children when the head takes the face).</summary>
	static GameObject EffectGroupPrefab(string name, params GameObject[] effects)
	{
		var group = Prefab(name, typeof(EffectGroup)).GetComponent<EffectGroup>();
		group.DisplayName = name;
		group.icon = Blank(name + "Icon");
		group.effects = effects;
		group.bulletVariantEffects = new GameObject[0];
		return group.gameObject;
	}

	/// <summary>A strike that hurts enemies standing in it while its particles last.</summary>
	static GameObject ThunderStrike(string name, int damage)
	{
		GameObject strike = OneShotParticles(name);
		strike.AddComponent<BoxCollider>();
		MakeTrigger(strike, new Vector3(2, 2, 4));
		// A body of its own, so the trigger also meets the hopper (which has none in 3D).
		strike.AddComponent<Rigidbody>();
		var hurt = strike.AddComponent<HurtTrigger>();
		hurt.damage = damage;
		hurt.stringsToCompareTo = new[] { "Enemy" };
		hurt.source = DamageSource.friendly;
		return strike;
	}

	static void RegisterItems()
	{
		var coffee = ItemPrefab("Coffee", typeof(StatItem), ItemType.Stat, "Faster feet, faster shots.").GetComponent<StatItem>();
		coffee.stats = new Stats { speed = 2, fireRate = 1 };
		Resource("Items/Coffee", coffee.gameObject);

		var cup = ItemPrefab("AutoCup", typeof(AutoCup), ItemType.Active, "Power: reroll your head.").GetComponent<AutoCup>();
		cup.cooldown = 3;
		Resource("Items/AutoCup", cup.gameObject);

		var rune = ItemPrefab("FireRune", typeof(DiceEffectItem), ItemType.Effect, "Puts Explosion on a side of your die.").GetComponent<DiceEffectItem>();
		rune.effect = explosionGroup;
		Resource("Items/FireRune", rune.gameObject);

		// Dropped when a room is cleared while the hero is hurt.
		var health = ItemPrefab("HealthDice", typeof(StatItem), ItemType.Stat, "One more heart.").GetComponent<StatItem>();
		health.stats = new Stats { health = 1 };
		Resource("HealthDice", health.gameObject);
	}

	/// <summary>An item to walk over: trigger, sprite and animator (Item turns them off on pickup) and its data.</summary>
	static GameObject ItemPrefab(string name, Type script, ItemType type, string description)
	{
		GameObject item = Prefab(name, script, typeof(SpriteRenderer), typeof(Animator), typeof(BoxCollider));
		MakeTrigger(item, new Vector3(1, 1, 4));
		item.GetComponent<Item>().itemData = new ItemData { itemName = name, sprite = Blank(name), itemType = type, description = description };
		return item;
	}
}
