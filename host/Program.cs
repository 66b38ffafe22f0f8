// The start: loads a scene, feeds input lines and runs frames, then prints the state line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Experimental.Input;
using UnityEngine.Experimental.Input.Controls;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		var positional = new List<string>();
		int seed = 1;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--seed") seed = int.Parse(args[++i]);
			else positional.Add(args[i]);
		}
		if (positional.Count == 0)
		{
			Console.Error.WriteLine("usage: <Scene> [input-file] [--seed N]");
			return 2;
		}
		var runner = new Runner(positional[0], seed);
		TextReader input = positional.Count > 1 ? new StreamReader(positional[1]) : Console.In;
		string line;
		while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
		{
			runner.Execute(line);
		}
		Console.WriteLine(runner.State());
		return 0;
	}
}

/// <summary>Runs one scene from input lines; the tests drive the game through it too.</summary>
public class Runner
{
	public Runner(string scene, int seed = 1)
	{
		EngineHost.Reset();
		UnityEngine.Random.InitState(seed);
		Scenes.Register();
		EngineHost.LoadScene(scene);
	}

	/// <summary>One input line: "frames [name[=value]]...", "click obj", "hover obj", "mouse x y", "slide obj value" (drags a slider), "gamepad on|off", "show", "state".</summary>
	public void Execute(string line)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		switch (words[0])
		{
			case "click": PointerInput.Click(Find(words[1])); return;
			case "hover": PointerInput.Hover(words.Length > 1 ? Find(words[1]) : null); return;
			case "mouse": Input.SetMousePosition(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0)); return;
			case "slide": Slide(Find(words[1]).GetComponent<UnityEngine.UI.Slider>(), float.Parse(words[2])); return;
			case "gamepad": Gamepad.Plug(words[1] == "on"); return;
			case "show": Show(); return;
			case "state": Console.WriteLine(State()); return;
		}
		int frames = int.Parse(words[0]);
		var held = words.Skip(1).ToList();
		Press(held, true);
		for (int i = 0; i < frames && !EngineHost.QuitRequested; i++) EngineHost.Step();
		Press(held, false);
	}

	public void Run(params string[] lines)
	{
		foreach (string line in lines) Execute(line);
	}

	/// <summary>Holds or lets go of axes, buttons and keys; with a gamepad in, its sticks ("leftStick=x,y") are held too, and its buttons pressed on the first frame.</summary>
	static void Press(List<string> names, bool down)
	{
		foreach (string name in names)
		{
			int eq = name.IndexOf('=');
			object control = Gamepad.current == null ? null : typeof(Gamepad).GetProperty(eq < 0 ? name : name.Substring(0, eq))?.GetValue(Gamepad.current);
			if (control is ButtonControl button)
			{
				if (down) button.Press();
			}
			else if (control is StickControl stick)
			{
				string[] xy = name.Substring(eq + 1).Split(',');
				stick.SetValue(down ? new Vector2(float.Parse(xy[0]), float.Parse(xy[1])) : Vector2.zero);
			}
			else if (eq < 0) Input.SetHeld(name, down);
			else Input.SetAxis(name.Substring(0, eq), down ? float.Parse(name.Substring(eq + 1)) : 0);
		}
	}

	/// <summary>A drag on the slider: only an active, interactable one moves.</summary>
	static void Slide(UnityEngine.UI.Slider slider, float value)
	{
		if (slider.IsActive() && slider.interactable) slider.value = value;
	}

	/// <summary>What would be on screen: each active text component with text, one a line.</summary>
	static void Show()
	{
		foreach (UnityEngine.UI.Graphic graphic in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Graphic>())
		{
			string text = graphic is TMPro.TMP_Text tmp ? tmp.text : (graphic as UnityEngine.UI.Text)?.text;
			if (graphic.enabled && !string.IsNullOrEmpty(text)) Console.WriteLine($"[text] {PathOf(graphic.transform)}: {text.Replace("\n", "\\n")}");
		}
	}

	static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

	/// <summary>The active scene object of that name (a path "Parent/Child" also works).</summary>
	public static GameObject Find(string name)
	{
		GameObject found = GameObject.Find(name);
		if (found == null) throw new ArgumentException("no active object named " + name);
		return found;
	}

	public string State()
	{
		Player player = UnityEngine.Object.FindObjectOfType<Player>();
		string hero = player ? $"player {player.transform.position.x:0.##},{player.transform.position.y:0.##} health {player.Health}" : "no player";
		// Generated rooms that are far from the hero are inactive, so the level's own list is counted.
		int rooms = WorldGenManager.instance && WorldGenManager.SpawnedRooms != null ? WorldGenManager.SpawnedRooms.Distinct().Count() : UnityEngine.Object.FindObjectsOfType<Room_Manager>().Length;
		int enemies = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Count(b => b is IEnemy);
		return $"state: scene {SceneManager.GetActiveScene().name}, {hero}, rooms {rooms}, enemies {enemies}, kills {PlayerPrefs.GetInt("Kills")}, timeScale {Time.timeScale:0.##}";
	}
}
