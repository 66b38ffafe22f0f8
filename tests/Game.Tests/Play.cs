using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the tests share: scenes started through the host's Runner, with fresh prefs, as a new run of the game would, and small steps in them.</summary>
public static class Play
{
	public static Runner Scene(string scene, int seed = 1)
	{
		File.Delete("PlayerPrefs.txt");
		return new Runner(scene, seed);
	}

	/// <summary>Runs frames until the level is generated (the hero is freed and the speedrun timer starts then), then the given lines, which wake the hero.</summary>
	public static Runner Generated(Runner run, params string[] wake)
	{
		for (int i = 0; i < 1500 && !Manager.SpeedRunTimer.running; i++) run.Execute("1");
		Assert.True(Manager.SpeedRunTimer.running);
		run.Run(wake);
		return run;
	}

	public static Room_Manager[] Rooms => WorldGenManager.SpawnedRooms.Distinct().Select(r => r.GetComponent<Room_Manager>()).ToArray();

	/// <summary>Walks the hero toward a point with the axes, a few frames at a time, until he is there or stop says so.</summary>
	public static void WalkTo(Runner run, Vector3 target, Func<bool> stop = null)
	{
		Player hero = Manager.GetPlayer;
		for (int i = 0; i < 200 && !(stop?.Invoke() ?? false); i++)
		{
			Vector2 d = target - hero.transform.position;
			if (d.magnitude < 0.2f) return;
			// The hero scales vertical input by 0.8 before normalizing.
			float h = d.x, v = d.y / 0.8f, m = Mathf.Max(Mathf.Abs(h), Mathf.Abs(v));
			int frames = stop == null ? Mathf.Clamp(Mathf.FloorToInt(d.magnitude / (hero.speed / 60f)), 1, 10) : 1;
			run.Execute(string.Format(CultureInfo.InvariantCulture, "{0} Horizontal={1} Vertical={2}", frames, h / m, v / m));
		}
	}

	/// <summary>Walks through the room's door nearest the hero (no walls stop him here) to its middle.</summary>
	public static void EnterRoom(Runner run, Room_Manager room)
	{
		Vector3 hero = Manager.GetPlayer.transform.position;
		Room_Door door = room.GetComponentsInChildren<Room_Door>().Where(d => d.doorAttached).OrderBy(d => (d.transform.position - hero).sqrMagnitude).First();
		WalkTo(run, door.transform.position - Room_Manager.DirectionToVector(door.doorDirection) * 3);
		WalkTo(run, room.transform.position);
	}

	public static T Get<T>(string name) => Runner.Find(name).GetComponent<T>();

	/// <summary>A parameter of the camera's music event.</summary>
	public static float Music(string parameter)
	{
		var music = (FMOD.Studio.EventInstance)typeof(CameraController).GetField("musicInstance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Manager.GetCamera);
		music.getParameterValue(parameter, out float value);
		return value;
	}

	/// <summary>The console output of the action.</summary>
	public static string Captured(Action action)
	{
		using var log = new Log();
		action();
		return log.ToString();
	}

	/// <summary>Takes the console output from its creation until it is disposed.</summary>
	public sealed class Log : StringWriter
	{
		readonly TextWriter old = Console.Out;

		public Log() => Console.SetOut(this);

		protected override void Dispose(bool disposing) => Console.SetOut(old);
	}
}
