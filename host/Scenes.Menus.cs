// The Menu, Comic and Tutorial scenes: what their editor files would hold, built in code.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Maps each scene name to the method that builds it. The name "Tutorial" must match the one
	/// the Play button passes to PlayGame, or Play will not reach this builder.
	/// </summary>
	static void RegisterMenus()
	{
		EngineHost.RegisterScene("Menu", BuildMenu);
		EngineHost.RegisterScene("Comic", BuildComic);
		EngineHost.RegisterScene("Tutorial", BuildTutorial);
	}

	// ---- Menu ----

	/// <summary>Main menu: the menu canvas with its controls, options, how-to-play image and overlays; a main-menu Manager; the menu music.</summary>
	static void BuildMenu()
	{
		Obj("Manager", null, typeof(Manager)).GetComponent<Manager>().isMainMenu = true;
		// FMOD Studio's emitter starts the menu event when the object starts and stops it when the
		// object is destroyed, so the menu music ends when this scene's objects are torn down.
		var music = Obj("MenuMusic", null, typeof(MenuMusicHandler), typeof(FMODUnity.StudioEventEmitter)).GetComponent<FMODUnity.StudioEventEmitter>();
		music.Event = "event:/Music/Menu";
		music.PlayEvent = FMODUnity.EmitterGameEvent.ObjectStart;
		music.StopEvent = FMODUnity.EmitterGameEvent.ObjectDestroy;

		GameObject canvas = Obj("MenuCanvas", null, typeof(MenuHandler));
		var menu = canvas.GetComponent<MenuHandler>();

		// Play starts a run: the tutorial, which goes on to the level.
		MenuButton("Play", canvas.transform, () => menu.PlayGame("Tutorial"));
		MenuButton("Options", canvas.transform, menu.ToggleOptionsMenu);
		// HowToPlay gets no click action here because the image it opens does not exist yet;
		// MenuButton skips AddListener on null, and the listener is added below once the image is
		// built.
		Button howToPlayButton = MenuButton("HowToPlay", canvas.transform, null);
		MenuButton("Exit", canvas.transform, menu.Exit);

		GameObject sound = Obj("Sound", canvas.transform, typeof(Image), typeof(Toggle), typeof(ButtonAudioHandler));
		var toggle = sound.GetComponent<Toggle>();
		// isOn is set before any listener is added, so this first value does not call ToggleSound.
		toggle.isOn = true;
		// The listener ignores the new bool and hands ToggleSound the Sound object itself.
		toggle.onValueChanged.AddListener(on => menu.ToggleSound(sound));

		// The Discord control is a ButtonTransitionTextChanger: pressing it sends Pressed to its DiscordLink.
		GameObject discord = Obj("Discord", canvas.transform, typeof(Image), typeof(ButtonTransitionTextChanger), typeof(DiscordLink), typeof(ButtonAudioHandler));
		var changer = discord.GetComponent<ButtonTransitionTextChanger>();
		changer.textBox = Obj("Text", discord.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
		changer.textBox.text = "Join the Discord";
		changer.textChange = TextVariant.Underline;
		changer.targetObject = discord;
		// The method is named by a string, so renaming it on DiscordLink would not be caught when
		// compiling.
		changer.functionName = "Pressed";

		GameObject options = Obj("OptionsPanel", canvas.transform, typeof(Image), typeof(Animator));
		// Only the first slider is flagged as the music slider; the sound slider keeps that
		// field's default.
		Obj("MusicSlider", options.transform, typeof(Slider), typeof(UI_AudioSliderHandler)).GetComponent<UI_AudioSliderHandler>().isMusicSlider = true;
		Obj("SoundSlider", options.transform, typeof(Slider), typeof(UI_AudioSliderHandler));
		Obj("Back", options.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(menu.ToggleOptionsMenu);
		// This must run after the sliders and Back exist. It makes every Selectable under the
		// panel non-interactable from the start, which here means both sliders and Back.
		foreach (Selectable selectable in options.GetComponentsInChildren<Selectable>()) selectable.interactable = false;
		menu.optionsAnimator = options.GetComponent<Animator>();

		// The how-to-play image: the keyboard labels are its children; clicking it closes it.
		GameObject howToPlay = Obj("HowToPlayImage", canvas.transform, typeof(Image), typeof(HowToPlaySwitcher), typeof(Button));
		var switcher = howToPlay.GetComponent<HowToPlaySwitcher>();
		switcher.keyboardScheme = Blank("HowToPlayKeyboard");
		switcher.controllerScheme = Blank("HowToPlayController");
		Obj("KeyboardLabels", howToPlay.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "WASD move, mouse aim, click shoot, right click throw";
		// Clicking anywhere on the image hides it again.
		howToPlay.GetComponent<Button>().onClick.AddListener(() => howToPlay.SetActive(false));
		// The image starts hidden. The lambda below shows it and calls CheckGamepad at that
		// moment, so the scheme is chosen each time it opens rather than once at build.
		howToPlay.SetActive(false);
		howToPlayButton.onClick.AddListener(() =>
		{
			howToPlay.SetActive(true);
			switcher.CheckGamepad();
		});

		// The overlays are the canvas's last children, so they draw over every control.
		// raycastTarget is off on both, so neither blocks clicks on the buttons beneath.
		menu.blurOverlay = Obj("BlurOverlay", canvas.transform, typeof(Image)).GetComponent<Image>();
		menu.blurOverlay.color = Color.clear;
		menu.blurOverlay.raycastTarget = false;
		menu.blackOverlay = Obj("BlackOverlay", canvas.transform, typeof(Image)).GetComponent<Image>();
		// The black overlay starts fully opaque, while the blur overlay starts fully transparent.
		menu.blackOverlay.color = Color.black;
		menu.blackOverlay.raycastTarget = false;
	}

	/// <summary>A menu button: Button with its click action, hover animation on its icon (MenuButtonHandler), sounds and a label.</summary>
	static Button MenuButton(string name, Transform parent, UnityAction onClick)
	{
		GameObject go = Obj(name, parent, typeof(Image), typeof(Button), typeof(MenuButtonHandler), typeof(ButtonAudioHandler));
		var handler = go.GetComponent<MenuButtonHandler>();
		handler.animator = Obj("Icon", go.transform, typeof(Image), typeof(Animator)).GetComponent<Animator>();
		// The idle sprite names come from the button name; for example, "Play" gives "PlayIdle0"
		// and "PlayIdle1".
		handler.originalSprite = new[] { Blank(name + "Idle0"), Blank(name + "Idle1") };
		// The label shows the object name as it stands, so "HowToPlay" appears with no spaces.
		Obj("Text", go.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = name;
		var button = go.GetComponent<Button>();
		if (onClick != null) button.onClick.AddListener(onClick);
		return button;
	}

	// ---- Comic ----

	/// <summary>The intro comic: four panels under the comic manager, its fade panel, and the DialogueHandler typing the lines.</summary>
	static void BuildComic()
	{
		GameObject canvas = Obj("ComicCanvas", null, typeof(comic_manager_script));
		var manager = canvas.GetComponent<comic_manager_script>();

		// Lines per panel: each Fire1 after a typed line moves one on; a panel's last one moves to the next panel.
		GameObject panel1 = ComicPanel("Panel1", canvas.transform, typeof(comic_1_script));
		var comic1 = panel1.GetComponent<comic_1_script>();
		comic1.stringList.AddRange(new[] { "Long ago, the dice gods ruled.", "One of them fell." });
		// Find("Image") relies on ComicPanel naming its picture child exactly "Image". A different
		// name would make Find return null, and GetComponent would then throw.
		comic1.activeImage = panel1.transform.Find("Image").GetComponent<Image>();

		GameObject panel2 = ComicPanel("Panel2", canvas.transform, typeof(comic_2_script));
		var comic2 = panel2.GetComponent<comic_2_script>();
		comic2.stringList.AddRange(new[] { "A shadow crept#/over the land.", "It took his head." });
		comic2.activeImage = panel2.transform.Find("Image").GetComponent<Image>();
		comic2.shadow = Obj("Shadow", panel2.transform, typeof(Image)).GetComponent<Image>();
		comic2.lerpTime = 0.5f;

		GameObject panel3 = ComicPanel("Panel3", canvas.transform, typeof(comic_3_script));
		var comic3 = panel3.GetComponent<comic_3_script>();
		// Panel 3 holds a single line, so the first Fire1 after it is typed moves straight on to
		// panel 4.
		comic3.stringList.Add("He woke up angry.");
		comic3.activeImage = panel3.transform.Find("Image").GetComponent<Image>();
		comic3.anger = Obj("Anger", panel3.transform, typeof(Image)).GetComponent<Image>();

		GameObject panel4 = ComicPanel("Panel4", canvas.transform, typeof(comic_4_script));
		var comic4 = panel4.GetComponent<comic_4_script>();
		comic4.stringList.AddRange(new[] { "Now he wants it back.", "Roll on." });
		comic4.activeImage = panel4.transform.Find("Image").GetComponent<Image>();
		comic4.skull = Obj("Skull", panel4.transform, typeof(Image)).GetComponent<Image>();
		comic4.frame = Obj("Frame", panel4.transform, typeof(Image)).GetComponent<Image>();
		comic4.fadeOut = Obj("FadeOut", panel4.transform, typeof(Image)).GetComponent<Image>();
		// FadeOut starts transparent so it does not hide panel 4 before its fade.
		comic4.fadeOut.color = Color.clear;
		comic4.lerpTime = 0.5f;

		// Panels are added in this order, which is the order the manager holds them. Each one
		// starts inactive.
		foreach (GameObject panel in new[] { panel1, panel2, panel3, panel4 })
		{
			manager.comicPanels.Add(panel);
			panel.SetActive(false);
		}
		// The fade panel and the dialogue box are created after the panels, so they are later
		// siblings and draw over them.
		manager.FadePanel = Obj("FadePanel", canvas.transform, typeof(Image)).GetComponent<Image>();

		GameObject box = Obj("DialogueBox", canvas.transform, typeof(Image), typeof(DialogueHandler));
		var dialogue = box.GetComponent<DialogueHandler>();
		dialogue.text = Obj("DialogueText", box.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
		dialogue.dialogue = ComicDialogue();
	}

	/// <summary>A comic panel: its script, its picture and the caption text the manager hides as it fades the panel.</summary>
	static GameObject ComicPanel(string name, Transform parent, Type script)
	{
		GameObject panel = Obj(name, parent, typeof(Image), script);
		Obj("Image", panel.transform, typeof(Image));
		Obj("Text", panel.transform, typeof(TextMeshProUGUI));
		return panel;
	}

	/// <summary>The comic's lines in DialogueAsset markup: # bold, + italics, *N text speed, / popup.</summary>
	static DialogueAsset ComicDialogue()
	{
		// The asset is created in memory with CreateInstance rather than loaded from disk. It
		// holds seven lines, which the DialogueHandler receives directly.
		var asset = ScriptableObject.CreateInstance<DialogueAsset>();
		asset.name = "IntroComic";
		asset.containers = new[]
		{
			Line(Character.AI, Expression.Neutral, "Long ago, the #dice gods# ruled."),
			Line(Character.AI, Expression.Neutral, "One of them +fell+."),
			Line(Character.AI, Expression.Surprised, "*2A shadow crept over the land."),
			Line(Character.Velvet, Expression.Happy, "/It took his head!"),
			Line(Character.Player, Expression.Angry, "/#HEY!#"),
			Line(Character.Player, Expression.Angry, "Now he wants it +back+."),
			Line(Character.AI, Expression.Neutral, "*0.5Roll on..."),
		};
		return asset;
	}

	static DialogueContainer Line(Character character, Expression expression, string content)
	{
		// Bundles one speaker, expression and marked-up line into a container.
		return new DialogueContainer { character = character, expression = expression, content = content };
	}

	// ---- Tutorial ----

	/// <summary>The tutorial: the hero, camera, manager and UI of the level, no rooms, and the tutorial's steps and props.</summary>
	static void BuildTutorial()
	{
		BuildHeroAndUI();
		// A WorldGenManager is added here, but the builder gives it no rooms.
		Obj("WorldGenManager", null, typeof(WorldGenManager));

		GameObject canvas = Obj("TutorialCanvas", null, typeof(TutorialManager));
		var tutorial = canvas.GetComponent<TutorialManager>();
		GameObject panel = Obj("Tooltip", canvas.transform, typeof(Image), typeof(TooltipManager));
		// The tooltip text is a legacy UI Text, not a TextMeshPro component like the menu's
		// labels.
		tutorial.m_tooltip = Obj("TooltipText", panel.transform, typeof(Text)).GetComponent<Text>();
		var tooltips = panel.GetComponent<TooltipManager>();
		Obj("Next", panel.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(tooltips.Next);
		// Skip sits on the canvas rather than inside the tooltip panel.
		Obj("Skip", canvas.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(tutorial.Skip);

		// The chain of steps: move, shoot (Fire1 moves on), the die roll event, throw.
		TooltipCollider move = Tooltip("TooltipMove", new Vector3(3, 0, 0), "Move with WASD or the left stick.", "");
		TooltipCollider shoot = Tooltip("TooltipShoot", new Vector3(6, 0, 0), "Shoot the dummy with the left mouse button.", "Fire1");
		var roll = Obj("EventRoll", null, typeof(Event)).GetComponent<Event>();
		TooltipCollider throwHead = Tooltip("TooltipThrow", new Vector3(9, 0, 0), "Your head is a die. Throw it with the right mouse button.", "");
		move.nextTooltip = shoot.gameObject;
		// The roll Event is a step in the chain between shoot and throw, linked through the same
		// nextTooltip field as the tooltips.
		shoot.nextTooltip = roll.gameObject;
		roll.nextTooltip = throwHead.gameObject;
		// Steps further on than the one after next start hidden: the scripts hide only up to two ahead.
		throwHead.gameObject.SetActive(false);

		// The dummy stands at (6, 4, 0), 4 units above the shoot step at (6, 0, 0).
		BuildTrainingDummy(new Vector3(6, 4, 0));

		GameObject reward = Trigger("RewardDice", new Vector3(0, 5, 0), new Vector3(2, 2, 10), typeof(RewardDice), typeof(RiskyDicePiggyback));
		Obj("Sprite", reward.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Blank("RewardDice");
		// The reward's tooltip is made on the spot at (0, 7, 0) and linked through
		// RiskyDicePiggyback rather than the main chain.
		reward.GetComponent<RiskyDicePiggyback>().nextTooltip = Tooltip("TooltipReward", new Vector3(0, 7, 0), "Reward dice give items. Risky ones may hurt.", "").gameObject;

		GameObject indicator = Obj("EnemyIndicator", null, typeof(SpriteRenderer));
		indicator.transform.position = new Vector3(-6, 0, 0);
		// The removal trigger at x = -4 lies between the start and the indicator at x = -6. Its
		// killList holds only that indicator.
		Trigger("EnemyIndicatorRemoval", new Vector3(-4, 0, 0), new Vector3(2, 2, 10), typeof(EnemyIndicatorRemoval))
			.GetComponent<EnemyIndicatorRemoval>().killList = new List<GameObject> { indicator };

		GameObject hint = Trigger("HintArea", new Vector3(-4, 4, 0), new Vector3(3, 3, 10), typeof(ShowOnEnterTrigger));
		var hintText = Obj("HintText", hint.transform, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
		hintText.text = "Press F11 for the speedrun timer";
		// The hint starts fully transparent; ShowOnEnterTrigger is given the text to show.
		hintText.color = Color.clear;
		hint.GetComponent<ShowOnEnterTrigger>().textToShow = hintText;

		GameObject door = Trigger("TutorialDoor", new Vector3(0, 10, 0), new Vector3(2, 2, 10), typeof(SpriteRenderer), typeof(Animator), typeof(TutorialDoorOpen));
		door.GetComponent<SpriteRenderer>().sprite = Blank("DoorClosed");
		// The open-door sprite is stored as the alternative; the closed sprite is shown first.
		door.GetComponent<TutorialDoorOpen>().altSprite = Blank("DoorOpen");

		// The exit at y = 13 lies beyond the door at y = 10.
		Trigger("Exit", new Vector3(0, 13, 0), new Vector3(2, 2, 10), typeof(Exit));
	}

	/// <summary>A scene object with a trigger box of the given size.</summary>
	static GameObject Trigger(string name, Vector3 position, Vector3 size, params Type[] components)
	{
		// Objects are built with no parent, so position sets the world position directly.
		GameObject go = Obj(name, null, components);
		go.transform.position = position;
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// For example, (2, 2, 10) gives a 2 by 2 box in x and y that is 10 deep along z.
		box.size = size;
		return go;
	}

	static TooltipCollider Tooltip(string name, Vector3 position, string text, string button)
	{
		var tooltip = Trigger(name, position, new Vector3(2, 2, 10), typeof(TooltipCollider)).GetComponent<TooltipCollider>();
		tooltip.text = text;
		// Every tooltip gets the same font size, 24.
		tooltip.fontSize = 24;
		tooltip.triggerButtonName = button;
		return tooltip;
	}

	/// <summary>The training dummy: an Enemy-tagged target with health that never runs out, a flashing Sprite and a DropShadow.</summary>
	static void BuildTrainingDummy(Vector3 position)
	{
		// The dummy's trigger box is 1 by 1.5 in x and y, which is smaller than the 2 by 2 step
		// boxes.
		GameObject dummy = Trigger("TrainingDummy", position, new Vector3(1, 1.5f, 10), typeof(TrainingDummy), typeof(Damageable));
		dummy.tag = "Enemy";
		// maxHealth is set to 100000 rather than any special value.
		dummy.GetComponent<Damageable>().maxHealth = 100000;
		GameObject sprite = Obj("Sprite", dummy.transform, typeof(SpriteRenderer), typeof(SpriteColorAnimator));
		// The color animator is pointed explicitly at its sibling SpriteRenderer.
		sprite.GetComponent<SpriteColorAnimator>().renderer = sprite.GetComponent<SpriteRenderer>();
		// DropShadow is a second SpriteRenderer child and is given no sprite.
		Obj("DropShadow", dummy.transform, typeof(SpriteRenderer));
	}
}
