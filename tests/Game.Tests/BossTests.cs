/*
 * Plays the boss fight of the Alex_boss_test scene through a Runner. Each step string gives a
 * frame count, optionally with an input held or a pointer move, and the tests check the boss
 * afterwards. EnterRoom brings the hero into the room, and the tests follow the boss's private
 * totalHealth, which Field reads by reflection. The numbers traced are 8 segments of 3 points, 24
 * in all. Each counted hit costs one point whatever its damage, a segment breaks off loose every 3
 * points, and the fight ends when all 24 are gone.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

public class BossTests
{
	/// <summary>
	/// GetField gives null for a name the type lacks, so a renamed field fails here with
	/// NullReferenceException. The cast throws if the field is not an int.
	/// </summary>
	static int Field(Boss_1 boss, string name) =>
		(int)typeof(Boss_1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(boss);

	/// <summary>Starts the boss scene, wakes the hero, picks up his head and walks him into the room; then waits frames.</summary>
	static Runner EnterRoom(params string[] then)
	{
		Runner run = Play.Scene("Alex_boss_test");
		// Down first to step off the head lying beside him, then up over it (picked up) and through the door.
		run.Run("60", "40 Vertical=-1", "70 Vertical=1");
		// The caller's steps run right after the walk, so each test counts its frames from the
		// moment the hero is inside.
		run.Run(then);
		return run;
	}

	[Fact]
	public void Fight_SpawnsMovesTakesHitsAndEnds()
	{
		// Collects logged text for the sound-event and analytics checks until it is disposed at
		// the end of the test.
		using var log = new Play.Log();
		Runner run = EnterRoom("1");
		// These are set before the fight ends, so the closing text and the analytics line read 3
		// kills and 1 death.
		PlayerPrefs.SetInt("Kills", 3);
		PlayerPrefs.SetInt("Deaths", 1);
		// Entering shuts the way back: the room's NoTurningBack child is active one frame after
		// the walk.
		Assert.True(Runner.Find("BossRoom").transform.Find("NoTurningBack").gameObject.activeSelf);
		Assert.Equal(2, Play.Music("Boss"));

		// After 200 frames the body has finished spawning, with its title shown on screen.
		run.Run("200");
		Boss_1 boss = UnityEngine.Object.FindObjectOfType<Boss_1>();
		Assert.Single(boss.GetComponentsInChildren<Boss_1_head>());
		Assert.Equal(boss.numberOfSegments, boss.GetComponentsInChildren<Boss_1_body_segment_script>().Length);
		Assert.Single(boss.GetComponentsInChildren<Boss_1_Die>());
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>(), t => t.text == "THE DIESECTOR");

		// Another 330 frames make the boss active, and its scream is logged.
		run.Run("330");
		Assert.True(boss.bossActive);
		Assert.Contains("event:/Boss/Scream", log.ToString());
		Transform head = boss.GetComponentInChildren<Boss_1_head>().transform;
		Vector3 start = head.position;
		// Aim at the head and shoot while the snake roams the room.
		for (int i = 0; i < 12; i++)
		{
			Vector3 aim = Camera.main.WorldToScreenPoint(new Vector3(head.position.x, head.position.y, -1));
			run.Run($"mouse {aim.x} {aim.y}", "20 Fire1");
		}
		Assert.NotEqual(start, head.position);
		Assert.InRange(head.position.x, -4, 16);
		Assert.InRange(head.position.y, -28, -12);
		// Every counted hit costs one point, so hits is the number of shots that landed. With
		// segmentHealth 3, for example, 4 hits break off 4 / 3 = 1 loose segment in integer
		// division.
		int hits = 24 - Field(boss, "totalHealth");
		Assert.True(hits >= 1, "hits " + hits);
		Assert.Equal(hits / boss.segmentHealth, UnityEngine.Object.FindObjectsOfType<Boss_1_segment_loose_script>().Length);

		// The rest of the 24 hits straight on a segment, one per invulnerability window (reloading by input is long).
		Player hero = Manager.GetPlayer;
		// Continues from the hits already counted up to numberOfSegments * segmentHealth, which is
		// 24. Waiting 13 frames between calls lets each hit land after the invulnerability window
		// of the one before.
		for (int i = hits; i < boss.numberOfSegments * boss.segmentHealth; i++)
		{
			boss.GetComponentInChildren<Boss_1_body_segment_script>().DealDamage(1, hero.gameObject, DamageType.Normal);
			run.Run("13");
		}
		Assert.False(boss.bossActive);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Boss_1_segment_loose_script>());
		// Recorded to show that the head keeps turning during the 60 frames after the fight ends.
		float angle = head.eulerAngles.z;
		run.Run("60");
		Assert.NotEqual(angle, head.eulerAngles.z);
		run.Run("360");

		// Unity's == reports a destroyed object as null. Here it shows the boss is gone 360 frames
		// after its death.
		Assert.True(boss == null);
		TextMeshProUGUI fadeText = Play.Get<TextMeshProUGUI>("FadeText");
		Assert.True(fadeText.enabled);
		Assert.Contains("You killed <b>3</b> enemies", fadeText.text);
		Assert.Matches(@"\[Analytics\] boss_defeated deaths=1 kills=3 playtime=\d+", log.ToString());
		Assert.True(UnityEngine.Object.FindObjectOfType<SpeedRunTimer>().active);
		Assert.True(Play.Get<Animator>("RestartPrompt").GetCurrentAnimatorStateInfo(0).IsName("Open"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Hits_CostOnePointEach_BreakASegmentEverySegmentHealth_InsideTheInvulnerabilityWindowNone()
	{
		// 530 frames is the 200 of spawning plus the 330 to activation from the test above.
		Runner run = EnterRoom("530");
		Boss_1 boss = UnityEngine.Object.FindObjectOfType<Boss_1>();
		Assert.True(boss.bossActive);
		GameObject hero = Manager.GetPlayer.gameObject;
		Boss_1_body_segment_script segment = boss.GetComponentInChildren<Boss_1_body_segment_script>();

		// A damage of 5 still costs a single point: 24 becomes 23, and the current segment drops
		// from 3 to 2.
		segment.DealDamage(5, hero, DamageType.Normal);
		Assert.Equal(23, Field(boss, "totalHealth"));
		Assert.Equal(2, boss.currentSegmentHealth);
		// Hits 0 and 6 frames after the counted one are dropped. A hit 13 frames after it counts.
		segment.DealDamage(1, hero, DamageType.Normal);
		run.Run("6");
		segment.DealDamage(1, hero, DamageType.Normal);
		Assert.Equal(23, Field(boss, "totalHealth"));
		run.Run("7");
		segment.DealDamage(1, hero, DamageType.Normal);
		Assert.Equal(22, Field(boss, "totalHealth"));
		Assert.Equal(8, boss.GetComponentsInChildren<Boss_1_body_segment_script>().Length);

		// After waiting out the window, one damage-over-time tick is the segment's third counted
		// hit. The segment breaks, the next one starts at full segmentHealth, and the body shrinks
		// from 8 segments to 7.
		run.Run("13");
		segment.ApplyDoT(Color.green);
		run.Run("1");
		Assert.Equal(21, Field(boss, "totalHealth"));
		Assert.Equal(boss.segmentHealth, boss.currentSegmentHealth);
		Assert.Equal(7, boss.GetComponentsInChildren<Boss_1_body_segment_script>().Length);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Boss_1_segment_loose_script>());
		// The Boss_1_Die part is still the boss's last child after a segment breaks away.
		Assert.NotNull(boss.transform.GetChild(boss.transform.childCount - 1).GetComponent<Boss_1_Die>());
		Assert.True(boss.bossActive);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ShotsAtTheBodyWhileItSpawns_AreIgnored_TheFightKeepsItsFullHealth()
	{
		// 60 frames in, the body is still spawning. Twelve 10-frame bursts aimed one unit right of
		// the boss must leave all 24 points and every segment in place.
		Runner run = EnterRoom("60");
		Boss_1 boss = UnityEngine.Object.FindObjectOfType<Boss_1>();
		for (int i = 0; i < 12; i++)
		{
			Vector3 aim = Camera.main.WorldToScreenPoint(boss.transform.position + new Vector3(1, 0, -1));
			run.Run($"mouse {aim.x} {aim.y}", "10 Fire1");
		}
		run.Run("30");
		Assert.Equal(24, Field(boss, "totalHealth"));
		Assert.Equal(boss.numberOfSegments, boss.GetComponentsInChildren<Boss_1_body_segment_script>().Length);
		Assert.Empty(EngineHost.Errors);
	}
}
