using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Items, the pause menu, the inventory and the map in LevelTest.</summary>
public class ItemMenuTests
{
	// Once the level is built, a touch of input wakes the hero (0.5 s).
	static Runner Level() => Play.Generated(Play.Scene("LevelTest"), "1 Horizontal=-1", "30");

	/// <summary>An item from Resources Items/ lying on the hero's row, x units from the start.</summary>
	static GameObject Drop(string item, float x)
	{
		return UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Items/" + item), new Vector3(x, 0, -1), Quaternion.identity);
	}

	[Fact]
	public void WalkingOverItemsPicksThemUp()
	{
		Runner run = Level();
		Player player = Manager.GetPlayer;
		Drop("Coffee", -2);
		Drop("AutoCup", -4);
		Drop("FireRune", -6);
		run.Execute("45 Horizontal=-1");

		// Coffee: speed 2 and fire rate 1 as the hero's stats.
		Assert.Equal(10.5f, player.speed);
		Assert.Equal(0.35f, player.fireRate, 3);
		Assert.Equal(new[] { "Coffee(Clone)", "AutoCup(Clone)", "FireRune(Clone)" }, player.inventory.Select(i => i.name));
		Assert.Equal(3, Runner.Find("Manager/Inventory/Frame").GetComponentsInChildren<MenuItem>(true).Length);
		Assert.Contains("FireRune", Play.Get<TextMeshProUGUI>("Manager/ItemPopup/PopupText").text);
		// AutoCup: the active-item slot shows it.
		Assert.Equal("AutoCup", Play.Get<Image>("Manager/ActiveItem/Item").sprite.name);
		// FireRune: the dice menu is open and the hero held until a side is chosen.
		Assert.False(player.canMove);
		// A side the designer made not clickable takes no click.
		EffectGroup side1 = player.currentHead.dieEffects[1];
		Play.Get<UI_DicePowerSelector>("Manager/DiceSelect/Side1").clickable = false;
		run.Execute("click Side1");
		Assert.Same(side1, player.currentHead.dieEffects[1]);
		Assert.False(player.canMove);
		run.Execute("click Side2");
		Assert.Same(Resources.Load<GameObject>("DiceEffects/Explosion").GetComponent<EffectGroup>(), player.currentHead.dieEffects[2]);
		Assert.Null(GameObject.Find("DiceSelect"));
		Assert.True(player.canMove);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ActiveItemWaitsOutItsCooldown()
	{
		Runner run = Level();
		HeadProjectile head = Manager.GetPlayer.currentHead;
		Drop("AutoCup", -2);
		// Lying on the floor it is not the hero's yet: Power does nothing.
		int side = head.currentSide;
		run.Run("1 Power", "5");
		Assert.Equal(side, head.currentSide);
		run.Execute("15 Horizontal=-1");
		Slider cooldown = Play.Get<Slider>("Manager/ActiveItem/Cooldown");
		run.Run("1 Power", "59");
		Assert.NotEqual(side, side = head.currentSide);
		Assert.InRange(cooldown.value, 0.6f, 0.7f);

		// A second use within the 3 s cooldown does nothing; once it has run out, Power rerolls again.
		run.Run("1 Power", "59");
		Assert.Equal(side, head.currentSide);
		run.Execute("70");
		Assert.Equal(0, cooldown.value);
		run.Run("1 Power", "59");
		Assert.NotEqual(side, head.currentSide);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void EscapeOpensThePauseMenuWithItsPanels()
	{
		Runner run = Level();
		Player player = Manager.GetPlayer;
		IngameMenu menu = Manager.IngameMenu;
		run.Run("1 Escape", "5");
		Assert.Equal(0, Time.timeScale);
		Assert.True(player.inMenu);
		Assert.True(Play.Get<Button>("Manager/IngameMenu/Buttons/Restart").interactable);

		run.Run("click Options", "5");
		Assert.True(menu.optionsOpen);
		run.Run("slide MusicVolume 0.3", "slide SoundVolume 0.6", "click ScreenShake", "5");
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("AudioVolume"));
		FMODUnity.RuntimeManager.GetBus("bus:/Music").getVolume(out float music, out _);
		Assert.Equal(0.3f, music);
		FMODUnity.RuntimeManager.GetBus("bus:/Sound").getVolume(out float sound, out _);
		Assert.Equal(0.6f, sound);
		// The camera takes the prefs at once: no shake once unticked, nor with the amount at zero.
		Assert.Equal(0, PlayerPrefs.GetInt("ScreenShake"));
		Vector3 camera = Manager.GetCamera.transform.position;
		Manager.GetCamera.SetScreenShake(1, 1);
		run.Execute("5");
		Assert.Equal(camera, Manager.GetCamera.transform.position);
		run.Run("click ScreenShake", "slide ScreenShakeAmount 0");
		Assert.Equal(0f, PlayerPrefs.GetFloat("ScreenShakeAmount", 1));
		Manager.GetCamera.SetScreenShake(1, 1);
		run.Execute("5");
		Assert.Equal(camera, Manager.GetCamera.transform.position);
		run.Execute("click ScreenShake");

		run.Run("click Help", "5");
		Assert.False(menu.optionsOpen);
		Assert.True(menu.Help.GetCurrentAnimatorStateInfo(0).IsName("Open"));
		run.Run("click ExitGame", "5");
		Assert.True(menu.Exit.GetCurrentAnimatorStateInfo(0).IsName("Open"));
		run.Run("click ExitNo", "1 Escape", "5");
		Assert.Equal(1, Time.timeScale);
		Assert.False(player.inMenu);
		Assert.False(Play.Get<Button>("Manager/IngameMenu/Buttons/Restart").interactable);

		// Restart reloads the level, whose own pause menu leads out to the main menu.
		run.Run("1 Escape", "click Restart", "1");
		Assert.Equal("LevelTest", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(player == null);
		Assert.Equal(1, Time.timeScale);
		run.Run("2", "1 Escape", "click ExitGame", "click ExitYes", "1");
		Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Empty(EngineHost.Errors);

		// A new run starts with the saved volumes and screen shake.
		run = new Runner("LevelTest");
		run.Execute("2");
		Assert.Equal(0.3f, Play.Get<Slider>("Manager/IngameMenu/OptionsPanel/MusicVolume").value);
		Assert.Equal(0.6f, Play.Get<Slider>("Manager/IngameMenu/OptionsPanel/SoundVolume").value);
		Assert.False(Play.Get<Toggle>("Manager/IngameMenu/OptionsPanel/ScreenShake").isOn);
	}

	[Fact]
	public void AGamepadPausesClosesTheOptionsWalksAndAimsAShot()
	{
		Runner run = Level();
		Player hero = Manager.GetPlayer;
		run.Run("gamepad on", "1 startButton", "5", "click Options", "5");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Manager.IngameMenu.optionsOpen);
		run.Run("1 buttonEast", "5");
		Assert.False(Manager.IngameMenu.optionsOpen);
		run.Run("1 startButton", "5");
		Assert.Equal(1, Time.timeScale);

		Vector3 start = hero.transform.position;
		run.Run("30 leftStick=1,0", "10");
		Assert.True(hero.transform.position.x > start.x + 1);
		Assert.Equal(start.y, hero.transform.position.y, 2);
		run.Run("20 rightStick=0,1 Fire1");
		Projectile[] shots = Object.FindObjectsOfType<Projectile>().Where(s => s.name == "Bullet(Clone)").ToArray();
		Assert.NotEmpty(shots);
		Assert.All(shots, s => Assert.True(s.GetComponent<Rigidbody>().velocity.y > 10 * Mathf.Abs(s.GetComponent<Rigidbody>().velocity.x)));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void InventoryListsItemsAndShowsTheHoveredOne()
	{
		Runner run = Level();
		Drop("Coffee", -2);
		Drop("AutoCup", -4);
		run.Run("30 Horizontal=-1", "1 I", "1");
		Assert.True(Manager.Inventory.open);
		Assert.Equal(0, Time.timeScale);
		MenuItem[] items = Runner.Find("Manager/Inventory/Frame").GetComponentsInChildren<MenuItem>();
		Assert.Equal(2, items.Length);
		// Both entries are named InventoryItem(Clone), so the pointer is put on the second one by reference.
		UnityEngine.EventSystems.PointerInput.Hover(items[1].gameObject);
		run.Execute("30");
		TextMeshProUGUI text = Runner.Find("Manager/Inventory/Frame").GetComponentInChildren<TextMeshProUGUI>();
		Assert.Equal("<b>AutoCup</b>\nPower: reroll your head.", text.text);
		Assert.True(text.color.a > 0.9f);
		run.Run("1 I", "1");
		Assert.False(Manager.Inventory.open);
		Assert.Empty(EngineHost.Errors);
	}

	// From the start room, through its right door and the tunnel, into the room beyond (TeeLeft, x 12..30, y -3..11).
	static void EnterRightRoom(Runner run) => Play.EnterRoom(run, Play.Rooms.Where(r => r.roomDepth == 1).OrderByDescending(r => r.transform.position.x).First());

	// Map pixels for a world point: the map spans 40 world units per camera unit around the hero, y squeezed by 1.5.
	static string MouseOnMap(Vector2 world)
	{
		Camera camera = Camera.main;
		Vector2 offset = (world - (Vector2)Manager.GetPlayer.transform.position) / 40;
		offset.y /= 1.5f;
		float pixelsPerUnit = Screen.height / (camera.orthographicSize * 2);
		return $"mouse {960 + offset.x * pixelsPerUnit} {540 + offset.y * pixelsPerUnit}";
	}

	[Fact]
	public void MapTeleportsToADiscoveredRoom()
	{
		Runner run = Level();
		EnterRightRoom(run);
		Room_Manager room = WorldGenManager.GetRoomAtPosition(Manager.GetPlayer.transform.position);
		Room_Manager start = WorldGenManager.GetRoomAtPosition(Vector2.zero);
		foreach (Damageable enemy in room.GetComponentsInChildren<Damageable>()) enemy.DealDamage(100, null, DamageType.Special);
		// A Tack goes 0.1 s after its death blow.
		run.Execute("10");
		Assert.True(Manager.AllowTeleport);

		run.Run("1 Tab", "hover MapImage", MouseOnMap(Vector2.zero), "5");
		Assert.Equal(0, Time.timeScale);
		Assert.True(start.hoveringMap);
		Assert.False(room.hoveringMap);
		run.Run("click MapImage", "60");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(new Vector3(0, 0.25f, -1), Manager.GetPlayer.transform.position);

		// The teleport put his head back on, rolling (the power roll left a reroll for the next pickup):
		// Fire2 waits for the roll. Thrown once, Fire2 takes him to it rather than throwing it again.
		HeadProjectile head = Manager.GetPlayer.currentHead;
		Assert.True(head.rollingHead);
		run.Run("1 Fire2", "30");
		Assert.True(head.attached);
		run.Run("1 Fire2", "30");
		Assert.False(head.attached);
		Vector3 lying = head.transform.position;
		run.Run("1 Fire2", "60");
		Assert.True(head.attached);
		Assert.Equal(lying.x, Manager.GetPlayer.transform.position.x, 1);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MapTeleportIsBlockedByAFightAndUndiscoveredRooms()
	{
		Runner run = Level();
		EnterRightRoom(run);
		Vector3 hero = Manager.GetPlayer.transform.position;
		Assert.False(Manager.AllowTeleport);
		run.Run("1 Tab", "hover MapImage", MouseOnMap(Vector2.zero), "click MapImage", "60");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(hero, Manager.GetPlayer.transform.position);

		// Allowed again, a room never entered still is no destination.
		Manager.AllowTeleport = true;
		Room_Manager far = Play.Rooms.Where(r => !r.isRoomDiscovered).OrderBy(r => r.transform.position.magnitude).First();
		run.Run(MouseOnMap(far.transform.position), "click MapImage", "60");
		Assert.Equal(hero, Manager.GetPlayer.transform.position);
		Assert.Empty(EngineHost.Errors);
	}
}
