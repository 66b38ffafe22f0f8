/*
 * Drives the Menu, Comic and Tutorial scenes through the Runner, whose step strings also click,
 * hover, press keys and move the mouse. The tests check what is shown, saved, logged and loaded.
 * Fades, typing and scene loads are timed in frames, so each wait is long enough for one state and
 * too short for the next. Logged text is read through Play.Captured or Play.Log, and saved
 * preferences through PlayerPrefs and the PlayerPrefs.txt file.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu, the intro comic and the tutorial, run through the host's Menu, Comic and Tutorial scenes.</summary>
public class MenuComicTutorialTests
{
	[Fact]
	public void MainMenu_FadesIn_TogglesOptionsAndSound_PlayResetsKillsAndLoadsTutorial_MusicStays()
	{
		Runner run = Play.Scene("Menu");
		// Set to 5 so that Play's reset of Kills to 0 can be seen in the saved file.
		PlayerPrefs.SetInt("Kills", 5);
		var menu = Play.Get<MenuHandler>("MenuCanvas");
		GameObject music = Runner.Find("MenuMusic");
		// The black overlay starts nearly opaque and is fully clear 126 frames in.
		run.Run("1");
		Assert.True(menu.blackOverlay.color.a > 0.9f);
		run.Run("125");
		Assert.Equal(0, menu.blackOverlay.color.a);

		// Opening Options makes its controls interactable. Back closes the panel and makes them
		// non-interactable again.
		run.Run("click Options", "1");
		Assert.True(Play.Get<Slider>("MusicSlider").interactable && Play.Get<Button>("Back").interactable);
		Assert.True(menu.optionsAnimator.GetCurrentAnimatorStateInfo(0).IsName("Open"));
		run.Run("click Back", "1");
		Assert.False(Play.Get<Slider>("MusicSlider").interactable);
		Assert.True(menu.optionsAnimator.GetCurrentAnimatorStateInfo(0).IsName("Close"));

		// No Audio pref yet: the first toggle writes 0, the next flips it to 1.
		run.Run("click Sound");
		Assert.Equal(0, PlayerPrefs.GetInt("Audio", -1));
		run.Run("click Sound");
		Assert.Equal(1, PlayerPrefs.GetInt("Audio", -1));

		// Play first blurs the screen. The scene is still Menu after 60 frames and becomes
		// Tutorial within 70 more.
		run.Run("click Play", "60");
		Assert.True(menu.blurOverlay.color.a > 0.5f);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		run.Run("70");
		Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
		// The reset must reach the saved file, not just the in-memory preferences.
		Assert.Contains("i\tKills\t0", File.ReadAllLines("PlayerPrefs.txt"));
		// The music object outlives the Menu scene. Unity's bool conversion is false for a
		// destroyed object.
		Assert.True(music);
		Assert.Empty(EngineHost.Errors);

		// Back in the menu, the newer music object gives way to the one kept.
		SceneManager.LoadScene("Menu");
		run.Run("2");
		Assert.Same(music, UnityEngine.Object.FindObjectsOfType<MenuMusicHandler>().Single().gameObject);
	}

	[Fact]
	public void MainMenu_HoverStyles_HowToPlayFollowsGamepad_DiscordLogs_ExitFadesAndQuits()
	{
		Runner run = Play.Scene("Menu");
		run.Run("125");
		Animator playIcon = Play.Get<MenuButtonHandler>("Play").animator;
		TextMeshProUGUI discordText = Play.Get<ButtonTransitionTextChanger>("Discord").textBox;
		// The Play icon's animator runs only while the pointer is on Play. Moving to Discord stops
		// it and resets its scale to one, and Discord's text stays underlined until the hover
		// moves to nothing.
		Assert.False(playIcon.enabled);
		run.Run("hover Play", "1");
		Assert.True(playIcon.enabled);
		run.Run("hover Discord", "1");
		Assert.False(playIcon.enabled);
		Assert.Equal(Vector3.one, playIcon.transform.localScale);
		Assert.Equal(FontStyles.Underline, discordText.fontStyle);
		run.Run("hover", "1");
		Assert.Equal(FontStyles.Normal, discordText.fontStyle);

		// Discord logs a discord_signup event and opens its invite through Application.OpenURL;
		// both show up in the captured log text.
		string log = Play.Captured(() => run.Run("click Discord"));
		Assert.Contains("discord_signup", log);
		Assert.Contains("Application.OpenURL: https://invite.example/community", log);

		var switcher = Runner.Find("MenuCanvas").transform.Find("HowToPlayImage").GetComponent<HowToPlaySwitcher>();
		// Opened with the keyboard, the image shows the keyboard sprite with its first child
		// visible. Clicking the image closes it; with a gamepad on, reopening shows the controller
		// sprite and hides that child.
		run.Run("click HowToPlay", "1");
		Assert.Same(switcher.keyboardScheme, switcher.GetComponent<Image>().sprite);
		Assert.True(switcher.transform.GetChild(0).gameObject.activeSelf);
		run.Run("click HowToPlayImage", "gamepad on", "click HowToPlay", "1");
		Assert.Same(switcher.controllerScheme, switcher.GetComponent<Image>().sprite);
		Assert.False(switcher.transform.GetChild(0).gameObject.activeSelf);

		// Exit fades to black and asks to quit between 100 and 130 frames after the click.
		run.Run("click Exit", "100");
		Assert.False(EngineHost.QuitRequested);
		run.Run("30");
		Assert.True(EngineHost.QuitRequested);
		Assert.True(Play.Get<MenuHandler>("MenuCanvas").blackOverlay.color.a > 0.5f);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void IntroComic_TypesEachLineWithMarkup_WaitsForFire1_MovesThroughPanels_EndsInMenu()
	{
		Runner run = Play.Scene("Comic");
		var text = Play.Get<TextMeshProUGUI>("DialogueText");
		var manager = Play.Get<comic_manager_script>("ComicCanvas");
		Image shadow = manager.comicPanels[1].GetComponent<comic_2_script>().shadow;
		comic_4_script comic4 = manager.comicPanels[3].GetComponent<comic_4_script>();
		// The panel whose script runs; one left stays shown while the manager fades it out.
		string Panels() => string.Concat(manager.comicPanels.Select(p => p.GetComponents<MonoBehaviour>().Single(b => b.GetType().Name.StartsWith("comic_")).isActiveAndEnabled ? "1" : "0"));

		// Each line is paired with the panels expected active while it shows, in the form Panels
		// returns.
		var lines = new[]
		{
			("Long ago, the <b>dice gods</b> ruled.", "1000"),
			("One of them <i>fell</i>.", "1000"),
			("A shadow crept over the land.", "0100"),
			("It took his head!", "0100"),
			("<b>HEY!</b>", "0010"),
			("Now he wants it <i>back</i>.", "0001"),
		};
		TextMeshProUGUI caption = manager.comicPanels[1].transform.Find("Text").GetComponent<TextMeshProUGUI>();
		foreach (var (line, panels) in lines)
		{
			if (line.StartsWith("It"))
			{
				// Panel 2's caption, still typing when its first line was taken, is shown while this one types: Fire1 waits for the line.
				run.Run("36");
				Assert.Equal("A shadow crept\nover the land.", caption.text);
				Assert.NotEqual(line, text.text);
				run.Run("1 Fire1");
			}
			// Most lines get 100 frames to finish typing. The shadow line gets only 50, so the
			// next Fire1 comes while panel 2's own caption is still typing.
			run.Run(line.StartsWith("A") ? "50" : "100");
			Assert.Equal(line, text.text);
			Assert.Equal(panels, Panels());
			// While the head line shows, panel 2's shadow has slid left past x −100 and faded
			// almost away.
			if (line.StartsWith("It")) Assert.True(shadow.transform.position.x < -100 && shadow.color.a < 0.1f);
			run.Run("1 Fire1");
		}

		// After the last line the comic ends by itself. 150 frames bring the skull to full alpha
		// and panel 4 past scale 2, and 40 more load the Menu.
		run.Run("150");
		Assert.Equal("Comic", SceneManager.GetActiveScene().name);
		Assert.True(comic4.skull.color.a > 0.99f);
		Assert.True(comic4.transform.localScale.x > 2);
		run.Run("40");
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void IntroComic_WithoutFire1StaysOnItsLine_EscapeFadesOnceToMenu()
	{
		Runner run = Play.Scene("Comic");
		var manager = Play.Get<comic_manager_script>("ComicCanvas");
		// Without Fire1, 300 frames leave the first line and the first panel on screen.
		run.Run("300");
		Assert.Equal("Long ago, the <b>dice gods</b> ruled.", Play.Get<TextMeshProUGUI>("DialogueText").text);
		Assert.True(manager.comicPanels[0].activeSelf);

		// A second Escape during the fade starts no new one: the load comes 2 s after the first.
		run.Run("1 Escape", "60", "1 Escape", "55");
		// The load falls 117 to 127 frames after the first Escape. A fade restarted by the second
		// Escape, 62 frames later, would load later than that.
		Assert.Equal("Comic", SceneManager.GetActiveScene().name);
		Assert.True(manager.FadePanel.color.a > 0.9f);
		run.Run("10");
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void DialogueHandler_ClosesOpenStyles_SetsSpeed_SkipsConfirmation_WaitsDelay_StopsAtEnd()
	{
		Runner run = Play.Scene("Comic");
		var handler = Play.Get<DialogueHandler>("DialogueBox");
		// Kept inactive so that the moment the line's trigger fires can be seen.
		var trigger = new GameObject("LineTrigger");
		trigger.SetActive(false);
		var asset = ScriptableObject.CreateInstance<DialogueAsset>();
		// In these contents # toggles bold and + toggles italic, as the first line's finished text
		// shows. A leading *0.5 sets its line's typing speed and is not shown.
		asset.containers = new[]
		{
			new DialogueContainer { content = "#a+b+#c" },
			new DialogueContainer { content = "*0.5xy", skipConfirmation = true, triggers = new[] { trigger }, playTriggerAtEndInstead = true },
			new DialogueContainer { content = "zz", delay = 1, endDialogue = true },
			new DialogueContainer { content = "never" },
		};
		handler.dialogue = asset;
		int finished = 0;
		// Counts the lines the handler reports finished. A line that moves on through
		// skipConfirmation is not counted.
		handler.onDialogueFinished += () => finished++;

		run.Run("1");
		// After one frame only a is typed, and its bold tag is already closed, so the partial text
		// is valid markup.
		Assert.Equal("<b>a</b>", handler.text.text);
		run.Run("20");
		Assert.Equal("<b>a<i>b</i></b>c", handler.text.text);
		Assert.Equal(1, finished);

		// Speed 0.5: one character each 0.08 s instead of 0.04 s; the trigger waits for the line's end.
		handler.ContiueDialogue();
		run.Run("4");
		Assert.Equal("x", handler.text.text);
		Assert.False(trigger.activeSelf);
		// 10 more frames finish xy and fire the trigger at the line's end.
		run.Run("10");
		Assert.True(trigger.activeSelf);
		// skipConfirmation went on to the next line without a finished call; it waits its 1 s delay.
		Assert.Equal(1, finished);
		Assert.Equal("", handler.text.text);
		run.Run("66");
		Assert.Equal("zz", handler.text.text);
		Assert.Equal(2, finished);
		// endDialogue stops the handler: continuing shows nothing of the fourth line.
		handler.ContiueDialogue();
		run.Run("30");
		Assert.Equal("zz", handler.text.text);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Tutorial_TooltipsRollTheDie_DummyTakesHits_RewardGivesItemAndTooltip_ExitLoadsLevel()
	{
		Runner run = Play.Scene("Tutorial");
		// The tooltip's text field; its parent is the panel that each step shows and hides.
		Text tip = TutorialManager.GetTooltipTextField();
		GameObject panel = tip.transform.parent.gameObject;
		Player hero = Play.Get<Player>("Player");
		var dummy = Play.Get<Damageable>("TrainingDummy");

		// Moving wakes the hero; he walks into the first step, then back over his head to pick it up.
		run.Run("42 Horizontal=1");
		Assert.True(panel.activeSelf);
		Assert.Equal("Move with WASD or the left stick.", tip.text);
		// Walking back left over the head picks it up, and it is attached once he has walked right
		// again.
		run.Run("12 Horizontal=-1", "click Next", "30 Horizontal=1");
		Assert.True(hero.currentHead.attached);
		Assert.Equal("Shoot the dummy with the left mouse button.", tip.text);

		// Fire1 is this step's button: the panel closes and the Event rolls the die to face index 5.
		run.Run("1 Fire1", "1");
		Assert.False(panel.activeSelf);
		Assert.Null(GameObject.Find("TooltipThrow"));
		// 60 frames later the head shows the Die6 sprite, which is face index 5, and the throw
		// tooltip exists.
		run.Run("60");
		Assert.Equal("Die6", hero.currentHead.GetComponent<SpriteRenderer>().sprite.name);
		Assert.NotNull(GameObject.Find("TooltipThrow"));

		// Aims at (960, 1000), holds Fire1 for 30 frames, then recentres the mouse. The dummy must
		// have lost health.
		run.Run("6 Horizontal=1", "mouse 960 1000", "30 Fire1", "mouse 960 540");
		Assert.True(dummy.health < dummy.maxHealth);

		run.Run("20 Horizontal=1");
		Assert.Equal("Your head is a die. Throw it with the right mouse button.", tip.text);
		run.Run("click Next", "55 Horizontal=-1", "30 Vertical=1");
		Assert.Null(GameObject.Find("TooltipReward"));
		// A second Interact at the die starts nothing more.
		string said = Play.Captured(() => run.Run("1 Interact", "2", "1 Interact", "2"));
		// A single inventory item and a single captured line show that the second Interact did
		// nothing.
		Assert.Single(hero.inventory);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(said, "MACARENA"));
		// A dice effect item opens the side picker first.
		if (GameObject.Find("DiceSelect")) run.Run("click Side0");
		run.Run("120", "8 Vertical=1");
		Assert.Equal("Reward dice give items. Risky ones may hurt.", tip.text);

		run.Run("22 Vertical=1");
		// Walking up opens the door's animator. 50 frames after he goes through, the scene is
		// still Tutorial, and 12 more load LevelTest.
		Assert.True(Play.Get<Animator>("TutorialDoor").GetBool("Open"));
		run.Run("20 Vertical=1", "50");
		Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
		run.Run("12");
		Assert.Equal("LevelTest", SceneManager.GetActiveScene().name);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void Tutorial_IndicatorRemoved_HintFadesInAndOut_SkipNeedsTwoPresses()
	{
		Runner run = Play.Scene("Tutorial");
		GameObject indicator = Runner.Find("EnemyIndicator");
		var hint = Play.Get<TextMeshPro>("HintArea/HintText");

		// 52 frames of walking left remove the enemy indicator; a destroyed object converts to
		// false.
		run.Run("52 Horizontal=-1");
		Assert.False(indicator);
		// The hint fades in while the hero stands in its area and fades out after he walks away.
		run.Run("24 Vertical=1", "60");
		Assert.True(hint.color.a > 0.9f);
		run.Run("40 Vertical=-1", "60");
		Assert.True(hint.color.a < 0.5f);

		// After the first Skip press the scene is still Tutorial 30 frames later. The second press
		// loads LevelTest within a frame.
		run.Run("click Skip", "30");
		Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
		run.Run("click Skip", "1");
		Assert.Equal("LevelTest", SceneManager.GetActiveScene().name);
		Assert.Empty(EngineHost.Errors);
	}
}
