using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Input;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Moving, shooting, the head die, enemies, damage and death.</summary>
public class CombatTests : IDisposable
{
	Play.Log log;

	public void Dispose() => log?.Dispose();

	/// <summary>
	/// LevelTest grown from seed 39, the hero awake with his head. Next to the start room lies a room with all four
	/// walking kinds of enemy, and next to it a turret hall (the test fails if the layout no longer holds them;
	/// a turret hall next to the start room would not do: its turret is placed before the room is moved into place).
	/// </summary>
	Runner AwakeInLevel(out Room_Manager room, out Room_Manager turretRoom, int maxHealth = 4)
	{
		Runner run = Play.Scene("LevelTest", 39);
		Manager.GetPlayer.maxHealth = maxHealth;
		log = new Play.Log();
		Play.Generated(run, "5 Horizontal=1", "40", "20 Horizontal=1", "20 Horizontal=-1");
		room = Play.Rooms.First(m => m.roomDepth == 1 && m.GetComponentsInChildren<IEnemy>(true).Select(e => e.GetType()).Distinct().Count() == 4);
		turretRoom = room.adjacentRooms.Select(r => r.GetComponent<Room_Manager>())
			.First(m => m && m.roomDepth == 2 && m.GetComponentInChildren<Enemy_Turret>(true));
		return run;
	}

	static MonoBehaviour NearestEnemy(Room_Manager room) => room.GetComponentsInChildren<MonoBehaviour>()
		.Where(b => b is IEnemy && b.GetComponent<Collider>().enabled)
		.OrderBy(b => (b.transform.position - Manager.GetPlayer.transform.position).magnitude).FirstOrDefault();

	/// <summary>Shoots the nearest enemy; with the counter empty, throws the head at it and teleports to it.</summary>
	static void FightStep(Runner run, Room_Manager room)
	{
		MonoBehaviour target = NearestEnemy(room);
		if (target == null)
		{
			run.Run("6");
			return;
		}
		Aim(run, target.transform.position);
		if (Counter.bullets.Count == 0 && Manager.GetPlayer.currentHead.attached) run.Run("1 Fire2", "30", "1 Fire2", "40");
		else run.Run("6 Fire1");
	}

	/// <summary>The tutorial with the hero awake and his head picked up (it lies on him while he sleeps).</summary>
	static Runner AwakeInTutorial()
	{
		Runner run = Play.Scene("Tutorial");
		run.Run("5 Horizontal=1", "40", "20 Horizontal=1", "20 Horizontal=-1", "60");
		return run;
	}

	/// <summary>Points the mouse at a world point on the hero's plane.</summary>
	static void Aim(Runner run, Vector3 world)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(world.x, world.y, -1));
		run.Execute($"mouse {screen.x} {screen.y}");
	}

	static BulletCounter Counter => Manager.GetPlayer.currentHead.GetComponentInChildren<BulletCounter>();

	[Fact]
	public void MovementInputWakesTheHeroWhoThenWalksAtHisSpeed()
	{
		Runner run = Play.Scene("Tutorial");
		Player hero = Manager.GetPlayer;
		run.Run("30");
		Assert.True(hero.startAsleep);
		Assert.False(hero.currentHead.attached);

		run.Run("5 Horizontal=1");
		Assert.True(hero.animator.GetCurrentAnimatorStateInfo(0).IsName("WakeUp"));
		Assert.True(hero.startAsleep);
		run.Run("30");
		Assert.False(hero.startAsleep);
		Assert.Equal(0, hero.transform.position.x, 3);

		run.Run("30 Horizontal=-1");
		Assert.Equal(-hero.speed * 0.5f, hero.transform.position.x, 1);
		Assert.True(hero.animator.GetBool("Moving"));
		Assert.Equal(1, hero.animator.GetInteger("Direction"));
		Assert.True(hero.GetSpriteRenderer.flipX);

		// The left stick, diagonally down-right: same speed, the lower diagonal, facing right.
		Vector3 start = hero.transform.position;
		Gamepad.Plug(true);
		Gamepad.current.leftStick.SetValue(new Vector2(0.7f, -0.7f));
		run.Run("30");
		Gamepad.current.leftStick.SetValue(Vector2.zero);
		Vector3 moved = hero.transform.position - start;
		Assert.Equal(hero.speed * 0.5f, new Vector2(moved.x, moved.y).magnitude, 1);
		Assert.True(moved.x > 0 && moved.y < 0);
		Assert.Equal(5, hero.animator.GetInteger("Direction"));
		Assert.False(hero.GetSpriteRenderer.flipX);
		run.Run("1");
		Assert.False(hero.animator.GetBool("Moving"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Fire1ShootsFromTheHeadEmptiesTheCounterAndHurtsTheDummy()
	{
		Runner run = AwakeInTutorial();
		Damageable dummy = Object.FindObjectOfType<Damageable>();
		Aim(run, dummy.transform.position);

		// One shot now and one fireRate (0.4 s) later.
		TextMeshPro prompt = Counter.GetComponentInChildren<TextMeshPro>();
		run.Run("30 Fire1");
		Assert.Equal(8, Counter.bullets.Count);
		Assert.Equal(0, prompt.color.a, 2);
		Projectile[] shots = Object.FindObjectsOfType<Projectile>();
		Assert.Equal(2, shots.Length);
		Assert.True(shots.All(s => s.GetComponent<Rigidbody>().velocity.x > 0 && s.GetComponent<Rigidbody>().velocity.y > 0));

		run.Run("240 Fire1");
		Assert.Empty(Counter.bullets);
		Assert.Equal(100000 - 10, dummy.health);
		Assert.Empty(Object.FindObjectsOfType<Projectile>());
		// Fire1 held on an empty counter shows the prompt.
		Assert.Equal(1, prompt.color.a, 1);
		Assert.Contains(prompt.text, new[] { "Reload!", "Throw your head!" });
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Fire2ThrowsTheHeadWhichHitsByItsFaceAndComesBackByWalkingOrTeleport()
	{
		Runner run = AwakeInTutorial();
		Player hero = Manager.GetPlayer;
		HeadProjectile head = hero.currentHead;
		Damageable dummy = Object.FindObjectOfType<Damageable>();
		int face = head.currentSide;

		Aim(run, dummy.transform.position);
		// Two shots first, and time for the dummy's short invulnerability to pass.
		run.Run("30 Fire1", "60", "1 Fire2", "60");
		Assert.False(head.attached);
		Assert.Equal(100000 - 2 - face, dummy.health);
		// It bounced back toward the hero, out of the dummy.
		Assert.True(head.transform.position.x < dummy.transform.position.x - 0.8f);

		// Fire2 again: the hero sinks and comes up at the head, which he wears again, reloaded.
		Vector3 lying = head.transform.position;
		run.Run("1 Fire2", "60");
		Assert.True(head.attached);
		Assert.Equal(lying.x, hero.transform.position.x, 1);
		Assert.Equal(lying.y + 0.25f, hero.transform.position.y, 1);
		Assert.Equal(10, Counter.bullets.Count);

		// Thrown down, it is picked up by walking into it, and reloads the counter.
		run.Run("30 Fire1", "60");
		Aim(run, hero.transform.position + Vector3.down * 5);
		run.Run("1 Fire2", "60");
		Assert.False(head.attached);
		Assert.True(head.transform.position.y < hero.transform.position.y - 3);
		run.Run("60 Vertical=-1");
		Assert.True(head.attached);
		Assert.Equal(10, Counter.bullets.Count);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AThrownHeadThatMeetsAWallAfterAQuarterSecondBouncesBackTowardTheHero()
	{
		Runner run = Play.Generated(Play.Scene("LevelTest"), "1 Horizontal=-1", "30");
		HeadProjectile head = Manager.GetPlayer.currentHead;
		// He steps off his head (he slept on it) and back to pick it up, then stands where a long throw up meets the
		// start room's top wall (its face at y 5.5) just after the first 0.25 s.
		Play.WalkTo(run, new Vector3(2, 0, -1));
		Play.WalkTo(run, head.transform.position);
		run.Run("40");
		Play.WalkTo(run, new Vector3(-4, -3.9f, -1));
		run.Run("40");
		Assert.True(head.attached);
		Aim(run, head.transform.position + Vector3.up * 10);
		run.Run("1 Fire2", "40");
		Assert.False(head.attached);
		Assert.True(head.GetComponent<Rigidbody>().velocity.y < 0);
		Assert.True(head.transform.position.y < 5);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void EveryEnemyKindFindsTheHeroAttacksAndDiesToHisShots()
	{
		Runner run = AwakeInLevel(out Room_Manager room, out Room_Manager turretRoom, 40);
		Player hero = Manager.GetPlayer;
		Enemy_Hopper hopper = room.GetComponentInChildren<Enemy_Hopper>(true);
		Vector3 hopperStart = hopper.transform.position;
		Play.EnterRoom(run, room);
		Assert.Equal(4, room.enemiesInRoom);
		Assert.True((hopper.transform.position - hero.transform.position).magnitude < (hopperStart - hero.transform.position).magnitude);
		for (int i = 0; i < 150 && room.enemiesInRoom > 0; i++) FightStep(run, room);
		Assert.Equal(0, room.enemiesInRoom);
		Assert.Empty(room.GetComponentsInChildren<IEnemy>(true));
		Assert.Equal(4, PlayerPrefs.GetInt("Kills"));
		Assert.True(hero.Health < 40);
		string output = log.ToString();
		// The Tack's detect sound comes once a dive, though its dive waits out the Detect animation.
		Assert.InRange(output.Split("Tack/Detect").Length - 1, 1, output.Split("Tack/Prepare").Length);
		foreach (string sound in new[] { "Chaser/Detect", "Chaser/Death", "Ranged/Shoot", "Ranged/Death", "Tack/Detect", "Tack/Prepare", "Tack/Death" })
		{
			Assert.Contains("event:/Enemies/" + sound, output);
		}

		// The next room's turret fires down its middle until that room is clear.
		Enemy_Turret turret = turretRoom.GetComponentInChildren<Enemy_Turret>();
		int kills = PlayerPrefs.GetInt("Kills") + turretRoom.enemiesInRoom;
		Play.EnterRoom(run, turretRoom);
		int turretShots = 0;
		var seen = new System.Collections.Generic.HashSet<Projectile>();
		for (int i = 0; i < 150 && turretRoom.enemiesInRoom > 0; i++)
		{
			FightStep(run, turretRoom);
			foreach (Projectile shot in Object.FindObjectsOfType<Projectile>())
			{
				Vector3 v = shot.GetComponent<Rigidbody>().velocity;
				if (seen.Add(shot) && Mathf.Abs(shot.transform.position.x - turret.transform.position.x) < 0.01f && v.x == 0 && v.y < 0) turretShots++;
			}
		}
		Assert.Equal(kills, PlayerPrefs.GetInt("Kills"));
		Assert.True(turretShots > 0);
		run.Run("5");
		Assert.True(turret.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"));
		run.Run("200");
		Assert.Empty(Object.FindObjectsOfType<Projectile>());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void DeathShowsItsTextWhereTheTutorialHadHiddenIt()
	{
		Runner run = AwakeInTutorial();
		TextMeshProUGUI text = Manager.FadeHandler.GetComponentInChildren<TextMeshProUGUI>();
		Assert.False(text.enabled);
		Manager.GetPlayer.DealDamage(Manager.GetPlayer.Health, Manager.GetPlayer.gameObject, DamageType.Normal);
		run.Run("240");
		Assert.True(text.enabled);
		Assert.StartsWith("You killed", text.text);
	}

	[Fact]
	public void EnemiesHurtTheHeroOncePerWindowUntilHeDiesAndTheDeathIsCounted()
	{
		Runner run = AwakeInLevel(out Room_Manager room, out _);
		Player hero = Manager.GetPlayer;
		Transform hearts = Manager.GetHealthUI.transform;
		Assert.Equal(2, hearts.childCount);
		Play.EnterRoom(run, room);

		// Standing still, every hit knocks him back, and hits come at least invulnerabiltyTime apart.
		Vector3 standing = hero.transform.position;
		int health = hero.Health;
		float lastHit = -1;
		for (int i = 0; i < 900 && hero.Health > 0; i++)
		{
			run.Run("1");
			if (hero.Health < health)
			{
				Assert.Equal(health - 1, hero.Health);
				Assert.True(lastHit < 0 || Time.time - lastHit >= hero.invulnerabiltyTime - 0.01f);
				lastHit = Time.time;
				health = hero.Health;
			}
		}
		Assert.Equal(0, hero.Health);
		Assert.NotEqual(standing, hero.transform.position);
		Assert.Equal(-1, hero.transform.position.z, 3);
		for (int i = 0; i < hearts.childCount; i++) Assert.Equal(Color.clear, hearts.GetChild(i).GetChild(0).GetComponent<Image>().color);

		run.Run("60");
		Assert.True(Time.timeScale < 0.8f);
		run.Run("180");
		Assert.Equal(0, Time.timeScale, 3);
		TextMeshProUGUI text = Manager.FadeHandler.GetComponentInChildren<TextMeshProUGUI>();
		int kills = PlayerPrefs.GetInt("Kills");
		Assert.StartsWith("You killed <b>" + kills + "</b> " + (kills == 1 ? "enemy" : "enemies"), text.text);
		Assert.Equal(1, PlayerPrefs.GetInt("Deaths"));
		Assert.Contains("game_over", log.ToString());
		Assert.True(Manager.FadeHandler.restartAnimator.GetCurrentAnimatorStateInfo(0).IsName("Open"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TheFaceSetsBulletsAndChargeAndTheChargedDieFiresItsEffectThenRerolls()
	{
		Runner run = AwakeInLevel(out Room_Manager room, out _, 40);
		Player hero = Manager.GetPlayer;
		HeadProjectile head = hero.currentHead;
		// StartupPowerRoll put three effects on faces; the die is rolled to one of them as the tutorial's event does.
		int face = Enumerable.Range(0, 6).First(i => head.dieEffects[i] && i != head.currentSide);
		EffectGroup effect = head.dieEffects[face];
		Assert.Equal(3, head.dieEffects.Count(e => e));
		head.dieAnimator.RollDie(0.1f, face);
		run.Run("30");
		Assert.Equal(face, head.currentSide);
		Assert.Equal(effect.bulletCount, Counter.bullets.Count);
		Assert.Same(effect.bulletPrefab ? effect.bulletPrefab : Scenes.PlayerBullet, hero.bulletPrefab);
		Assert.Equal(effect.chargeReq, Manager.ChargeBar.GetComponentInChildren<Slider>().maxValue);
		Assert.NotNull(head.transform.Find(effect.name + "(Clone)"));

		// Hits on enemies charge it.
		Play.EnterRoom(run, room);
		for (int i = 0; i < 40 && !head.IsCharged && Counter.bullets.Count > 0; i++)
		{
			Aim(run, NearestEnemy(room).transform.position);
			run.Run("6 Fire1");
		}
		Assert.True(head.IsCharged);

		// Thrown, then triggered by the teleport: the face's effects fire where the die lies; it rerolls on pickup.
		Aim(run, NearestEnemy(room).transform.position);
		run.Run("1 Fire2", "20", "1 Fire2");
		Assert.False(head.IsCharged);
		Assert.Contains("Triggered Group", log.ToString());
		Assert.Contains("Triggered " + effect.effects[0].name + "(Clone)", log.ToString());
		run.Run("90");
		Assert.True(head.attached);
		Assert.NotEqual(face, head.currentSide);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void DamageableBlocksNormalHitsForAMomentButNotPoisonTicks()
	{
		Runner run = AwakeInTutorial();
		Damageable dummy = Object.FindObjectOfType<Damageable>();
		dummy.DealDamage(1, Manager.GetPlayer.gameObject, DamageType.Normal);
		dummy.DealDamage(1, Manager.GetPlayer.gameObject, DamageType.Normal);
		Assert.Equal(99999, dummy.health);
		Assert.True(dummy.GetInvulnerable());
		dummy.DealDamage(1, Manager.GetPlayer.gameObject, DamageType.DoT);
		Assert.Equal(99998, dummy.health);
		run.Run("15");
		Assert.False(dummy.GetInvulnerable());
		dummy.DealDamage(3, Manager.GetPlayer.gameObject, DamageType.Normal);
		Assert.Equal(99995, dummy.health);

		// A poisoning gives two ticks of one damage: at once, then a second later.
		run.Run("30");
		dummy.ApplyDoT(Color.green);
		Assert.Equal(2, dummy.GetDoT());
		run.Run("1");
		Assert.Equal(99994, dummy.health);
		run.Run("50");
		Assert.Equal(99994, dummy.health);
		run.Run("15");
		Assert.Equal(99993, dummy.health);
		run.Run("120");
		Assert.Equal(99993, dummy.health);
		Assert.Equal(0, dummy.GetDoT());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TheHeadChargesToItsFaceNeedAndRerollsOnlyWhenTriggeredCharged()
	{
		Runner run = AwakeInTutorial();
		HeadProjectile head = Manager.GetPlayer.currentHead;
		Slider bar = Manager.ChargeBar.GetComponentInChildren<Slider>();
		// Faces without an effect (all of them in the tutorial) need 8 charge.
		Assert.Null(head.dieEffects[head.currentSide]);
		Assert.Equal(8, bar.maxValue);
		head.AddCharge(7);
		Assert.False(head.IsCharged);
		int face = head.currentSide;
		head.TriggerDice();
		run.Run("40");
		Assert.Equal(face, head.currentSide);
		Assert.DoesNotContain(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "P_DicePush(Clone)");

		// Charged, the plain die pushes and rerolls; the charge starts over.
		head.AddCharge(1);
		Assert.True(head.IsCharged);
		head.TriggerDice();
		Assert.False(head.IsCharged);
		Assert.Single(Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "P_DicePush(Clone)");
		run.Run("60");
		Assert.NotEqual(face, head.currentSide);
		Assert.True(bar.value < 0.1f);

		// A roll never repeats the face before it.
		for (int i = 0; i < 20; i++)
		{
			face = head.currentSide;
			head.ReRoll();
			run.Run("35");
			Assert.NotEqual(face, head.currentSide);
		}
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void HealthUIShowsHalfHeartsAsTheHeroLosesAndRegainsHealth()
	{
		Runner run = AwakeInTutorial();
		Player hero = Manager.GetPlayer;
		HealthUI ui = Manager.GetHealthUI;
		Image Heart(int i) => ui.transform.GetChild(i).GetChild(0).GetComponent<Image>();
		GameObject dummy = Object.FindObjectOfType<TrainingDummy>().gameObject;

		hero.DealDamage(1, dummy, DamageType.Normal);
		Assert.Equal(3, hero.Health);
		Assert.Same(ui.fullHeartSprite, Heart(0).sprite);
		Assert.Same(ui.halfHeartSprite, Heart(1).sprite);
		Assert.Equal(Color.white, Heart(1).color);

		run.Run("40");
		hero.DealDamage(2, dummy, DamageType.Normal);
		Assert.Equal(1, hero.Health);
		Assert.Equal(Color.clear, Heart(1).color);
		Assert.Same(ui.halfHeartSprite, Heart(0).sprite);

		hero.RestoreHealth(1);
		Assert.Same(ui.fullHeartSprite, Heart(0).sprite);
		Assert.Equal(Color.clear, Heart(1).color);
		hero.RestoreHealth(5);
		Assert.Equal(hero.maxHealth, hero.Health);
		Assert.Same(ui.fullHeartSprite, Heart(1).sprite);
		Assert.Equal(Color.white, Heart(1).color);
		Assert.Empty(EngineHost.Errors);
	}
}
