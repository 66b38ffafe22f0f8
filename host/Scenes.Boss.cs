// The boss scene, Alex_boss_test: a walled room whose trigger (BossRoomEnter) locks it and wakes Boss_1, the snake
// built at run time from its head, body segment and die prefabs; broken-off segments become loose segments.
using UnityEngine;

public static partial class Scenes
{
	// The boss portal puts the hero here (Portal: exit (6, -33), a quarter up); the room lies just north of it.
	static readonly Vector3 bossHeroStart = new Vector3(6, -32.75f, -1);
	static readonly Vector3 bossRoomCenter = new Vector3(6, -20, 0);
	static readonly Vector2 bossRoomSize = new Vector2(20, 16);
	static GameObject bossPrefab;

	static void RegisterBoss()
	{
		bossPrefab = BossSnake();
		EngineHost.RegisterScene("Alex_boss_test", BuildBossScene);
	}

	static void BuildBossScene()
	{
		// Loaded from the level, the hero, camera and manager come along (Manager.LoadLevel keeps them).
		if (Object.FindObjectOfType<Player>() == null)
		{
			BuildHeroAndUI();
			Object.FindObjectOfType<Player>().transform.position = bossHeroStart;
		}
		GameObject room = Obj("BossRoom");
		room.transform.position = bossRoomCenter;
		BossWalls(room.transform);
		GameObject noTurningBack = BossWall("NoTurningBack", room.transform, new Vector3(0, -bossRoomSize.y / 2, 0), new Vector3(4, 1, 4));
		noTurningBack.SetActive(false);

		// The trigger comes before the boss so its Start hides the boss before the boss's own Start.
		GameObject enter = Obj("BossRoomEnter", room.transform, typeof(BossRoomEnter), typeof(BoxCollider));
		var trigger = enter.GetComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(bossRoomSize.x - 2, bossRoomSize.y - 2, 4);
		var roomEnter = enter.GetComponent<BossRoomEnter>();
		roomEnter.boss = Object.Instantiate(bossPrefab, room.transform);
		roomEnter.noTurningBack = noTurningBack;
		roomEnter.delay = 1;
	}

	/// <summary>The room's four walls, solid on the Default layer: the boss and loose segments raycast for them.</summary>
	static void BossWalls(Transform room)
	{
		float w = bossRoomSize.x, h = bossRoomSize.y;
		BossWall("WallTop", room, new Vector3(0, h / 2, 0), new Vector3(w + 1, 1, 4));
		BossWall("WallLeft", room, new Vector3(-w / 2, 0, 0), new Vector3(1, h + 1, 4));
		BossWall("WallRight", room, new Vector3(w / 2, 0, 0), new Vector3(1, h + 1, 4));
		// The bottom wall leaves the door, 4 wide, that NoTurningBack closes.
		float side = (w - 4) / 2;
		BossWall("WallBottomLeft", room, new Vector3(-(w - side) / 2, -h / 2, 0), new Vector3(side + 1, 1, 4));
		BossWall("WallBottomRight", room, new Vector3((w - side) / 2, -h / 2, 0), new Vector3(side + 1, 1, 4));
	}

	static GameObject BossWall(string name, Transform room, Vector3 localPosition, Vector3 size)
	{
		GameObject wall = Obj(name, room, typeof(BoxCollider));
		wall.transform.localPosition = localPosition;
		wall.GetComponent<BoxCollider>().size = size;
		return wall;
	}

	/// <summary>The snake, spawned in the middle of the room: its head, body, die and loose segment prefabs.</summary>
	static GameObject BossSnake()
	{
		GameObject go = Prefab("Boss_1", typeof(Boss_1));
		var boss = go.GetComponent<Boss_1>();
		boss.segmentHealth = 3;
		boss.speed = 6;
		boss.numberOfSegments = 8;
		boss.collisionRaycastLength = 2;
		boss.changeDirectionTime = 2;
		boss.segmentLerpDistance = 0.9f;
		boss.layermask = LayerMask.GetMask("Default");
		boss.deathEvent = "event:/Boss/Death";
		boss.headPrefab = BossPart("Boss_1_head", typeof(Boss_1_head), typeof(Rigidbody), typeof(Animator));
		// Not a damageable part: the hero's bullets and die pass it. Drag lets it come to rest once it stops
		// steering (nothing here stops a body at a wall).
		boss.headPrefab.tag = "Untagged";
		Rigidbody headBody = boss.headPrefab.GetComponent<Rigidbody>();
		headBody.useGravity = false;
		headBody.drag = 2;
		// Its idle animation starts the screaming, which then schedules itself.
		Boss_1_head headScript = boss.headPrefab.GetComponent<Boss_1_head>();
		headScript.screamEvent = "event:/Boss/Scream";
		headScript.moveEvent = "event:/Boss/Move";
		boss.headPrefab.GetComponent<Animator>().AddEvent("Idle", 0, "PlayScream", 0);
		boss.segmentPrefab = BossPart("Boss_1_body_segment", typeof(Boss_1_body_segment_script));
		boss.diePrefab = BossPart("Boss_1_die", typeof(Boss_1_Die));
		boss.looseSegment = BossLooseSegment();
		for (int i = 0; i < 6; i++)
		{
			boss.dieSides.Add(Blank("Boss_1_die_" + i));
		}
		boss.spawnParticles = OneShotParticles("P_BossSpawn");
		boss.headSpawnParticles = OneShotParticles("P_BossHeadSpawn");
		boss.deathParticles = OneShotParticles("P_BossDeath");
		return go;
	}

	/// <summary>A part of the snake: sprite and solid box, tagged Enemy for the hero's bullets and die, on Ignore Raycast
	/// so the boss's own wall rays pass it.</summary>
	static GameObject BossPart(string name, params System.Type[] components)
	{
		GameObject part = Prefab(name, components);
		part.AddComponent<SpriteRenderer>().sprite = Blank(name);
		part.AddComponent<BoxCollider>().size = new Vector3(1, 1, 4);
		part.tag = "Enemy";
		part.layer = LayerMask.NameToLayer("Ignore Raycast");
		return part;
	}

	static GameObject BossLooseSegment()
	{
		GameObject part = BossPart("Boss_1_segment_loose", typeof(Boss_1_segment_loose_script), typeof(Rigidbody));
		part.GetComponent<Rigidbody>().useGravity = false;
		var loose = part.GetComponent<Boss_1_segment_loose_script>();
		loose.speed = 4;
		loose.bouncelenght = 1;
		loose.layermask = LayerMask.GetMask("Default");
		loose.deathParticles = OneShotParticles("P_BossSegmentDeath");
		return part;
	}
}
