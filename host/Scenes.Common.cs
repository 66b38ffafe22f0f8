// The hero, the main camera and the manager with its UI, shared by the level, the tutorial and the boss
// scene, and the Resources the hero, head, manager and UI scripts load.
using System;
using System.Collections.Generic;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The hero's bullet (Player.bulletPrefab).</summary>
	public static GameObject PlayerBullet { get; private set; }

	static void RegisterCommon()
	{
		// z is height here; nothing in the stand-in stops a body falling through the floor, so the thrown
		// head gets no gravity and its drag brings it to rest.
		Physics.gravity = Vector3.zero;
		// Named layers are numbered in order of first use: HeadProjectileCollision skips layer 9, the hero's.
		LayerMask.NameToLayer("PhysicsProjectile");
		LayerMask.NameToLayer("Player");

		PlayerBullet = Prefab("Bullet", typeof(SpriteRenderer), typeof(Rigidbody), typeof(BoxCollider), typeof(Projectile));
		PlayerBullet.GetComponent<Rigidbody>().useGravity = false;
		BoxCollider bulletCollider = PlayerBullet.GetComponent<BoxCollider>();
		bulletCollider.isTrigger = true;
		bulletCollider.size = new Vector3(0.3f, 0.3f, 2);

		Resource("UI/TextTemplate", Prefab("TextTemplate", typeof(TextMeshProUGUI)));
		foreach (string name in new[] { "P_DebrisShort", "P_DicePush", "TeleportParticlesNew", "EnemyDeath", "GainHealth" })
		{
			Resource(name, OneShotParticles(name));
		}
	}

	/// <summary>A particle burst that destroys itself once played.</summary>
	static GameObject OneShotParticles(string name)
	{
		GameObject particles = Prefab(name, typeof(ParticleSystem));
		ParticleSystem.MainModule main = particles.GetComponent<ParticleSystem>().main;
		main.duration = 1;
		main.loop = false;
		main.stopAction = ParticleSystemStopAction.Destroy;
		return particles;
	}

	/// <summary>
	/// Adds the main camera, the hero with his head and the manager with the in-game UI to the scene being
	/// built. Nothing is added when the level's ones were kept through the load (Manager.LoadLevel).
	/// </summary>
	public static void BuildHeroAndUI()
	{
		if (UnityEngine.Object.FindObjectOfType<Manager>() != null)
		{
			return;
		}
		// Start runs in creation order: the camera writes the ScreenShake pref before the options bind to
		// it, and the hero throws his head aside before the head attaches itself.
		BuildMainCamera();
		BuildHero();
		BuildManager();
	}

	static void BuildMainCamera()
	{
		GameObject camera = Obj("Main Camera", null, typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		camera.GetComponent<Camera>().orthographicSize = 7;
		GameObject vignette = Obj("Vignette", camera.transform, typeof(SpriteRenderer));
		vignette.transform.localPosition = new Vector3(0, 0, 1);
		vignette.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.5f);
		CameraController controller = camera.AddComponent<CameraController>();
		controller.vignette = vignette.GetComponent<SpriteRenderer>();
		controller.musicEvent = "event:/Music/Level";
	}

	static void BuildHero()
	{
		GameObject hero = Obj("Player", null, typeof(Rigidbody), typeof(BoxCollider), typeof(Player));
		hero.tag = "Player";
		hero.layer = LayerMask.NameToLayer("Player");
		hero.transform.position = new Vector3(0, 0, -1);
		Rigidbody body = hero.GetComponent<Rigidbody>();
		body.useGravity = false;
		body.drag = 10;
		// Knockback from enemies standing at z 0 would push him off his plane (z is height).
		body.constraints = RigidbodyConstraints.FreezePositionZ;
		hero.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 2);
		Player player = hero.GetComponent<Player>();
		player.bulletPrefab = PlayerBullet;
		player.inventory = new List<Item>();
		player.shootEvent = "event:/Player/Shoot";
		player.teleportEvent = "event:/Player/Teleport";
		player.headThrowEvent = "event:/Player/HeadThrow";
		player.deathEvent = "event:/Player/Death";

		Obj("Sprite", hero.transform, typeof(SpriteRenderer), typeof(Animator)).GetComponent<SpriteRenderer>().sprite = Blank("Hero");
		Obj("DropShadow", hero.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Blank("DropShadow");
		Obj("Mask", hero.transform, typeof(SpriteMask));
		Obj("Items", hero.transform);
		GameObject minimap = Obj("MinimapCamera", hero.transform, typeof(Camera));
		minimap.transform.localPosition = new Vector3(0, 0, -10);
		minimap.GetComponent<Camera>().orthographicSize = 25;

		player.currentHead = BuildHead(hero.transform);

		// The knife ultimate: a particle system whose hits damage enemies (nothing in the scripts plays it).
		GameObject knives = Obj("KnifeUltimate", hero.transform, typeof(ParticleSystem), typeof(KnifeUltimate));
		ParticleSystem.MainModule knifeMain = knives.GetComponent<ParticleSystem>().main;
		knifeMain.playOnAwake = false;
		knifeMain.loop = false;
	}

	static HeadProjectile BuildHead(Transform hero)
	{
		Vector3 offset = new Vector3(0, 0.6f, -0.5f);
		GameObject head = Obj("Head", hero, typeof(SpriteRenderer), typeof(Rigidbody), typeof(BoxCollider), typeof(SpringJoint),
			typeof(ParticleSystem), typeof(Animator), typeof(StudioEventEmitter), typeof(DieRollAnimator), typeof(HeadProjectile));
		head.tag = "HeadProjectile";
		head.layer = LayerMask.NameToLayer("Player");
		head.transform.localPosition = offset;
		head.GetComponent<SpriteRenderer>().sprite = Blank("Die1");
		// The bounce back (bouncebackForce 1000, an impulse) comes out at about 10 units a second.
		Rigidbody body = head.GetComponent<Rigidbody>();
		body.useGravity = false;
		body.mass = 100;
		body.drag = 10;
		BoxCollider collider = head.GetComponent<BoxCollider>();
		collider.size = new Vector3(0.5f, 0.5f, 2);
		collider.enabled = false;

		DieRollAnimator dieAnimator = head.GetComponent<DieRollAnimator>();
		dieAnimator.sprites = new Sprite[6];
		for (int i = 0; i < 6; i++)
		{
			dieAnimator.sprites[i] = Blank("Die" + (i + 1));
		}
		dieAnimator.spinEvent = "event:/Player/DiceSpin";

		HeadProjectile projectile = head.GetComponent<HeadProjectile>();
		projectile.dieEffects = new EffectGroup[6];
		projectile.attachedOffset = offset;
		projectile.headHitEvent = "event:/Player/HeadHit";
		projectile.headHitWallEvent = "event:/Player/HeadHitWall";

		Obj("DropShadow", head.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Blank("DropShadow");

		GameObject hitbox = Obj("Collision", head.transform, typeof(BoxCollider), typeof(HeadProjectileCollision));
		BoxCollider trigger = hitbox.GetComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(0.7f, 0.7f, 2);

		GameObject counter = Obj("BulletCounter", head.transform, typeof(BulletCounter));
		Obj("Bullet", counter.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Blank("Bullet");
		Obj("ReloadPrompt", counter.transform, typeof(TextMeshPro)).GetComponent<TextMeshPro>().color = Color.clear;

		GameObject particles = Obj("Particles", head.transform, typeof(HeadProjectileParticles));
		Obj("Glow", particles.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Blank("HeadGlow");
		GameObject circular = Obj("Circular", particles.transform, typeof(ParticleSystem));
		// A burst played on each shot (HeadProjectileParticles.FireParticles).
		ParticleSystem.MainModule burst = circular.GetComponent<ParticleSystem>().main;
		burst.duration = 0.3f;
		burst.loop = false;
		burst.playOnAwake = false;
		particles.GetComponent<HeadProjectileParticles>().circulars = new[] { circular.GetComponent<ParticleSystem>() };
		return projectile;
	}

	static void BuildManager()
	{
		GameObject managerObject = Obj("Manager", null, typeof(Manager));
		Manager manager = managerObject.GetComponent<Manager>();
		Transform root = managerObject.transform;

		BuildDiceSelect(root);
		BuildIngameMenu(root, manager);
		BuildInventory(root);
		BuildFadeCanvas(root);

		GameObject chargeBar = Obj("ChargeBar", root, typeof(UI_ChargeBar));
		Obj("Slider", chargeBar.transform, typeof(Slider), typeof(Animator));

		GameObject health = Obj("HealthUI", root, typeof(HealthUI));
		HealthUI healthUI = health.GetComponent<HealthUI>();
		healthUI.fullHeartSprite = Blank("HeartFull");
		healthUI.halfHeartSprite = Blank("HeartHalf");
		GameObject heart = Obj("Heart", health.transform);
		Obj("Fill", heart.transform, typeof(Image)).GetComponent<Image>().sprite = healthUI.fullHeartSprite;

		GameObject popup = Obj("ItemPopup", root, typeof(Animator), typeof(ItemPopupUI));
		Obj("Item", popup.transform, typeof(Image));
		Obj("PopupText", popup.transform, typeof(TextMeshProUGUI));

		GameObject activeItem = Obj("ActiveItem", root, typeof(ActiveItemUI));
		Obj("Item", activeItem.transform, typeof(Image));
		Obj("Cooldown", activeItem.transform, typeof(Slider));

		Obj("SpeedRunTimer", root, typeof(TextMeshProUGUI), typeof(SpeedRunTimer));

		CrosshairHandler crosshair = Obj("CrosshairHandler", root, typeof(CrosshairHandler)).GetComponent<CrosshairHandler>();
		crosshair.sprite = Blank("Crosshair");
		crosshair.gamepadExtendAmount = 300;
	}

	/// <summary>The dice power menu (Manager.DiceMenu), hidden until a DiceEffectItem opens it.</summary>
	static void BuildDiceSelect(Transform root)
	{
		GameObject diceSelect = Obj("DiceSelect", root, typeof(AssignDicePower));
		diceSelect.transform.position = new Vector3(960, 540, 0);
		GameObject label = Prefab("DiceSideText", typeof(TextMeshProUGUI));
		for (int i = 0; i < 6; i++)
		{
			GameObject side = Obj("Side" + i, diceSelect.transform, typeof(Image), typeof(UI_DicePowerSelector));
			side.transform.localPosition = new Vector3((i - 2.5f) * 200, 0, 0);
			UI_DicePowerSelector selector = side.GetComponent<UI_DicePowerSelector>();
			selector.sideNumber = i;
			selector.activeTextTemplate = label;
		}
		diceSelect.SetActive(false);
	}

	/// <summary>
	/// The pause menu. Its selectables in order: the six main buttons (IngameMenu.CloseMap focuses the sixth,
	/// Map), the options (focus on the fourth), the exit prompt (focus on the second, No).
	/// </summary>
	static void BuildIngameMenu(Transform root, Manager manager)
	{
		GameObject menuObject = Obj("IngameMenu", root, typeof(IngameMenu));
		IngameMenu menu = menuObject.GetComponent<IngameMenu>();
		Transform menuRoot = menuObject.transform;

		GameObject buttons = Obj("Buttons", menuRoot, typeof(Animator));
		UiButton("Resume", buttons.transform, () => manager.ToggleMenu(true));
		UiButton("Options", buttons.transform, menu.ToggleOptions);
		UiButton("Help", buttons.transform, menu.ToggleHelp);
		UiButton("Restart", buttons.transform, menu.Restart);
		UiButton("ExitGame", buttons.transform, menu.ShowExitPrompt);
		UiButton("Map", buttons.transform, menu.ToggleMap);
		menu.Buttons = buttons.GetComponent<Animator>();

		GameObject options = Obj("OptionsPanel", menuRoot, typeof(Animator));
		Obj("MusicVolume", options.transform, typeof(Slider), typeof(UI_AudioSliderHandler)).GetComponent<UI_AudioSliderHandler>().isMusicSlider = true;
		Obj("SoundVolume", options.transform, typeof(Slider), typeof(UI_AudioSliderHandler));
		PrefsControl("ScreenShake", options.transform, typeof(Toggle), "ScreenShake");
		PrefsControl("ScreenShakeAmount", options.transform, typeof(Slider), "ScreenShakeAmount");
		// Full shake until a value is saved, as the camera reads it.
		options.transform.Find("ScreenShakeAmount").GetComponent<Slider>().value = 1;
		menu.Options = options.GetComponent<Animator>();

		GameObject help = Obj("HelpPanel", menuRoot, typeof(Animator));
		Obj("HelpText", help.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = "Move, shoot with Fire1, throw your head with Fire2";
		menu.Help = help.GetComponent<Animator>();

		GameObject exit = Obj("ExitPrompt", menuRoot, typeof(Animator));
		Animator exitAnimator = exit.GetComponent<Animator>();
		UiButton("ExitYes", exit.transform, menu.ExitToMenu);
		UiButton("ExitNo", exit.transform, () => exitAnimator.Play("Close"));
		menu.Exit = exitAnimator;

		GameObject map = Obj("MapImage", menuRoot, typeof(RawImage), typeof(IngameMenu_Map));
		map.transform.position = new Vector3(960, 540, 0);
		map.GetComponent<IngameMenu_Map>().targetSprite = Blank("MapTarget");
	}

	/// <summary>A Toggle or Slider saved to PlayerPrefs under key, read back by the camera (ReadFromPrefs).</summary>
	static void PrefsControl(string name, Transform parent, Type control, string key)
	{
		ReadFromPrefs prefs = Obj(name, parent, control, typeof(ReadFromPrefs)).GetComponent<ReadFromPrefs>();
		prefs.key = key;
		prefs.updateManager = true;
	}

	/// <summary>The inventory: items go into its first child, Frame, where the hover tooltip is cloned too.</summary>
	static void BuildInventory(Transform root)
	{
		GameObject inventoryObject = Obj("Inventory", root, typeof(Animator), typeof(InventoryHandler));
		InventoryHandler inventory = inventoryObject.GetComponent<InventoryHandler>();
		Obj("Frame", inventoryObject.transform);
		// InventoryHandler.Open selects the first selectable: the first item, or this button.
		UiButton("InventoryBack", inventoryObject.transform, inventory.Close).interactable = false;

		inventory.text = Prefab("InventoryText", typeof(TextMeshProUGUI));
		GameObject item = Prefab("InventoryItem", typeof(MenuItem));
		GameObject icon = new GameObject("Icon", typeof(Image));
		icon.transform.SetParent(item.transform, false);
		inventory.itemTemplate = item;
	}

	/// <summary>The fade over the screen with its text, the restart prompt and the Discord invite.</summary>
	static void BuildFadeCanvas(Transform root)
	{
		GameObject fadeObject = Obj("FadeCanvas", root, typeof(Animator), typeof(FadeCanvasHandler));
		FadeCanvasHandler fade = fadeObject.GetComponent<FadeCanvasHandler>();
		fade.animator = fadeObject.GetComponent<Animator>();
		// The first text below the canvas is the one FadeCanvasHandler writes.
		Obj("FadeText", fadeObject.transform, typeof(TextMeshProUGUI));

		GameObject prompt = Obj("RestartPrompt", fadeObject.transform, typeof(Animator));
		UiButton("PromptRestart", prompt.transform, () => Manager.IngameMenu.Restart());
		UiButton("PromptMenu", prompt.transform, () => Manager.IngameMenu.ExitToMenu());
		fade.restartAnimator = prompt.GetComponent<Animator>();

		GameObject discord = Obj("Discord", fadeObject.transform, typeof(Animator));
		DiscordLink link = Obj("DiscordButton", discord.transform, typeof(DiscordLink)).GetComponent<DiscordLink>();
		UiButton(link.gameObject, link.Pressed);
		fade.discordAnimator = discord.GetComponent<Animator>();
	}

	static Button UiButton(string name, Transform parent, UnityAction onClick)
	{
		return UiButton(Obj(name, parent), onClick);
	}

	static Button UiButton(GameObject go, UnityAction onClick)
	{
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}
}
