/*
 * Scene-wide service object. The first Manager to wake becomes m_instance, and all static
 * accessors read through it. Outside the main menu, Init locates the player, camera, UI and menu
 * components. Each frame, Update handles the pause menu, inventory, map shortcut and minimap zoom.
 * The class also loads levels behind fades, shows animated text, spawns particle prefabs and keeps
 * the FMOD bus volumes in PlayerPrefs. Every static member requires Awake to have run first.
 */
using FMODUnity;

using System.Collections;
using System.Collections.Generic;
using TMPro;

using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Experimental.Input;

using UnityEngine.SceneManagement;

public class Manager : MonoBehaviour
{
    public bool isMainMenu;

    private Player m_player;
    private CameraController m_camera;
    /// <summary>
    /// Assigned in Awake; every static property and helper dereferences it.
    /// </summary>
    public static Manager m_instance;
    private HealthUI m_healthUI;
    private ItemPopupUI m_itemPopupUI;
    private AssignDicePower m_diceMenu;
    private ActiveItemUI m_activeItemUI;
    private IngameMenu m_ingameMenu;
    private InventoryHandler m_inventory;
    /// <summary>
    /// Holds the current menu state and is passed to ToggleMenu: false opens the menu, true closes
    /// it.
    /// </summary>
    private bool menuOpen;

    private Camera minimapCamera;
    private FadeCanvasHandler m_fadeHandler;
    private UI_ChargeBar m_chargeBar;
    private SpeedRunTimer m_speedRunTimer;

    public bool allowTeleport = true;

    //Audio stuff
    private FMOD.Studio.EventInstance inMenuPauseInstance;
    [Header("AUDIO")]
    private FMOD.Studio.Bus musicBus;
    private FMOD.Studio.Bus soundBus;

    void Awake()
    {
        // If more than one Manager is found, this object destroys itself; otherwise it initialises
        // and becomes m_instance.
        if (FindObjectsOfType<Manager>().Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            Init();
            // Null in the main menu because Init skips the lookup; otherwise the item UI is
            // started, then hidden.
            if (m_activeItemUI)
            {
                m_activeItemUI.StartUp();
                m_activeItemUI.gameObject.SetActive(false);
            }
            m_instance = this;
            // Each new Manager resets the per-run portal and kill counters.
            PlayerPrefs.SetInt("PortalsEntered", 0);
            PlayerPrefs.Save();
            PlayerPrefs.SetInt("Kills", 0);
            AnalyticsEvent.GameStart();

            Application.targetFrameRate = 100;
            Cursor.lockState = CursorLockMode.Confined;
        }
    }

    void Init()
    {
        if (!isMainMenu)
        {
            // Requires a child named "DiceSelect" plus the menu, inventory, fade and charge-bar
            // children. In the main menu, only the audio buses are fetched.
            m_diceMenu = transform.Find("DiceSelect").GetComponent<AssignDicePower>();

            m_player = FindObjectOfType<Player>();
            m_camera = FindObjectOfType<CameraController>();

            m_healthUI = FindObjectOfType<HealthUI>();
            m_itemPopupUI = FindObjectOfType<ItemPopupUI>();
            m_activeItemUI = FindObjectOfType<ActiveItemUI>();
            m_ingameMenu = GetComponentInChildren<IngameMenu>();
            m_inventory = GetComponentInChildren<InventoryHandler>();
            // The minimap camera is the first Camera found under the player.
            minimapCamera = m_player.GetComponentInChildren<Camera>();
            m_fadeHandler = GetComponentInChildren<FadeCanvasHandler>();
            m_chargeBar = GetComponentInChildren<UI_ChargeBar>();

            m_speedRunTimer = FindObjectOfType<SpeedRunTimer>();
            
            inMenuPauseInstance = RuntimeManager.CreateInstance("snapshot:/InMenu");
            m_ingameMenu.SetInteractable(m_ingameMenu.gameObject, false);
        }

        musicBus = RuntimeManager.GetBus("bus:/Music");
        soundBus = RuntimeManager.GetBus("bus:/Sound");
    }

    public static void ItemPopup(Item i, float time)
    {
        // Popup text is the item name in bold, a line break, then the description.
        m_instance.m_itemPopupUI.SetSpriteAndText(i.itemData.sprite, "<b>" + i.itemData.itemName + "</b>\n" + i.itemData.description);
        m_instance.m_itemPopupUI.PlayPopup(time);
    }

    /// <summary>
    /// True moves the manager, camera, player and the head's drop shadow back into the active scene
    /// so they unload with it; false marks them persistent across loads.
    /// </summary>
    public static void SetDestroyOnLoad(bool DestroyOnLoad)
    {
        if (DestroyOnLoad)
        {
            SceneManager.MoveGameObjectToScene(m_instance.gameObject, SceneManager.GetActiveScene());
            SceneManager.MoveGameObjectToScene(GetCamera.gameObject, SceneManager.GetActiveScene());
            SceneManager.MoveGameObjectToScene(GetPlayer.gameObject, SceneManager.GetActiveScene());
            SceneManager.MoveGameObjectToScene(GetPlayer.currentHead.dropShadow.gameObject, SceneManager.GetActiveScene());
        }
        else
        {
            DontDestroyOnLoad(m_instance);
            DontDestroyOnLoad(GetCamera);
            DontDestroyOnLoad(GetPlayer);
            DontDestroyOnLoad(GetPlayer.currentHead.dropShadow.gameObject);
        }
    }

    /// <summary>
    /// Fades out and hides the fade text, then loads the scene after 1 s and fades in 1 s later.
    /// The waits use scaled time, so they do not progress while timeScale is 0.
    /// </summary>
    public static void LoadLevel(string sceneName, bool destroyOnLoad)
    {
        SetDestroyOnLoad(destroyOnLoad);
        FadeHandler.FadeOut();
        FadeHandler.EnabledText(false);
        m_instance.StartCoroutine(m_instance.LoadLevelRoutine(sceneName));
    }

    public static void RestartLevel()
    {
        print(SceneManager.GetActiveScene().name);
        // The pause menu sets timeScale to 0, so it is restored before reloading the active scene.
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    IEnumerator LoadLevelRoutine(string sceneName)
    {
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(sceneName);
        yield return new WaitForSeconds(1f);
        FadeHandler.FadeIn();
    }

    public static void ShowTextOnScreen(float time, Vector3 screenPos, string content, int fontSize)
    {
        m_instance.ShowText(time, screenPos, content, fontSize);
    }

    public void ShowText(float time, Vector3 screenPos, string content, int fontSize)
    {
        StartCoroutine(ShowTextRoutine(time, screenPos, content, fontSize));
    }

    IEnumerator ShowTextRoutine(float time, Vector3 screenPos, string content, int fontSize)
    {
        // The template is loaded from Resources, parented to this object and starts at zero scale.
        TextMeshProUGUI text = Instantiate(Resources.Load<GameObject>("UI/TextTemplate"), screenPos, Quaternion.identity).GetComponent<TextMeshProUGUI>();
        text.transform.parent = transform;
        text.text = content;
        text.fontSize = fontSize;
        text.transform.localScale = Vector3.zero;

        float currentTime = 0f;
        float maxTime = 0.5f;

        RuntimeManager.PlayOneShot("event:/UI/Swoosh");
        // Lerping from the current scale with a rising t eases the growth and snaps to full once t
        // reaches 1, after 0.5 s of unscaled time.
        while (currentTime < maxTime)
        {
            currentTime += Time.unscaledDeltaTime;
            text.transform.localScale = Vector3.Lerp(text.transform.localScale, Vector3.one, currentTime / maxTime);
            yield return new WaitForEndOfFrame();
        }

        // For time 2, the text grows over 0.5 s, holds for 1.5 s and shrinks over 0.5 s, about 2.5
        // s in total. A time under 0.5 makes the hold negative, so it ends at once.
        yield return new WaitForSecondsRealtime(time - maxTime);
        currentTime = 0f;
        RuntimeManager.PlayOneShot("event:/UI/Swoosh");
        while (currentTime < maxTime)
        {
            currentTime += Time.unscaledDeltaTime;
            text.transform.localScale = Vector3.Lerp(text.transform.localScale, Vector3.zero, currentTime / maxTime);
            yield return new WaitForEndOfFrame();
        }
        Destroy(text.gameObject);
    }

    private void Update()
    {
        if (!isMainMenu)
        {
            // Escape or Start flips the menu.
            if (Input.GetKeyDown(KeyCode.Escape) || (Gamepad.current != null && Gamepad.current.startButton.wasJustPressed))
            {
                ToggleMenu(menuOpen);
            }
            if (Input.GetKeyDown(KeyCode.I))
            {
                ToggleInventory();
            }
            // Tab or Select flips the menu and then calls OpenMap, even when the flip has just
            // closed the menu.
            if (Input.GetKeyDown(KeyCode.Tab) || (Gamepad.current != null && Gamepad.current.selectButton.wasJustPressed))
            {
                ToggleMenu(menuOpen);
                m_ingameMenu.OpenMap();
            }

            // Zooms the minimap toward size 200 while open and 25 while closed, at ten times
            // unscaled delta, so it animates during pause.
            if (menuOpen)
            {
                minimapCamera.orthographicSize = Mathf.Lerp(minimapCamera.orthographicSize, 200, Time.unscaledDeltaTime * 10);
            }
            else
            {
                minimapCamera.orthographicSize = Mathf.Lerp(minimapCamera.orthographicSize, 25, Time.unscaledDeltaTime * 10);
            }

            if (Input.GetKeyDown(KeyCode.F12))
            {
                RestartLevel();
            }
        }
    }

    public void ToggleInventory()
    {
        // Opening the inventory first opens the menu if it is closed and closes an open options
        // panel.
        if (Inventory.open)
        {
            Inventory.Close();
        }
        else
        {
            if (!menuOpen)
            {
                ToggleMenu(menuOpen);
            }
            Inventory.Open();
            if (m_ingameMenu.optionsOpen)
            {
                m_ingameMenu.CloseOptions();
            }
        }
    }

    /// <summary>
    /// The argument is the current state: false pauses, starts the InMenu snapshot and opens the
    /// menu; true reverses all of that.
    /// </summary>
    public void ToggleMenu(bool open)
    {
        if (!open)
        {
            m_player.inMenu = true;
            inMenuPauseInstance.start();
            // The cursor is shown only without a gamepad, but is always hidden on close.
            if (Gamepad.current == null)
            {
                Cursor.visible = true;
            }
            Time.timeScale = 0f;
            menuOpen = true;
            m_ingameMenu.Open();
        }
        else
        {
            m_player.inMenu = false;
            inMenuPauseInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            Time.timeScale = 1f;
            Cursor.visible = false;
            menuOpen = false;
            m_ingameMenu.Close();
        }
    }

    public static void SpawnParticlesAtLocation(string name, Vector3 position)
    {
        // Loads "P_" + name from Resources, so "TackPrepare" loads "P_TackPrepare". A missing
        // prefab spawns nothing.
        GameObject particles = Resources.Load<GameObject>("P_" + name);
        if (particles)
        {
            Instantiate(particles, position, particles.transform.rotation);
        }
    }

    IEnumerator DelayedDestroy(float time, GameObject g)
    {
        yield return new WaitForSeconds(time);
        Destroy(g);
    }

    public static IngameMenu IngameMenu { get => m_instance.m_ingameMenu; }

    public static AssignDicePower DiceMenu
    {
        get => m_instance.m_diceMenu;
    }

    public static Player GetPlayer
    {
        get { return m_instance.m_player; }
    }

    public static CameraController GetCamera { get => m_instance.m_camera; }
    public static HealthUI GetHealthUI { get => m_instance.m_healthUI; }
    public static ActiveItemUI ActiveItemUI { get => m_instance.m_activeItemUI; }
    public static InventoryHandler Inventory { get => m_instance.m_inventory; }
    public static FadeCanvasHandler FadeHandler { get => m_instance.m_fadeHandler; }
    public static UI_ChargeBar ChargeBar { get => m_instance.m_chargeBar; }
    public static SpeedRunTimer SpeedRunTimer { get => m_instance.m_speedRunTimer; }
    
    /// <summary>
    /// The getter returns the saved value without applying it to the bus. With nothing saved, it
    /// reads the bus's current volume and stores it through the setter.
    /// </summary>
    public static float AudioVolume
    {
        get
        {
            if (PlayerPrefs.HasKey("AudioVolume"))
            {
                return PlayerPrefs.GetFloat("AudioVolume");
            }
            else
            {
                m_instance.soundBus.getVolume(out float volume, out _);
                AudioVolume = volume;
                return volume;
            }
        }
        // Saves the value immediately and applies it to the sound bus.
        set
        {
            PlayerPrefs.SetFloat("AudioVolume", value);
            PlayerPrefs.Save();
            m_instance.soundBus.setVolume(value);
        }
    }
    
    /// <summary>
    /// Same scheme as AudioVolume, using the "MusicVolume" key and the music bus.
    /// </summary>
    public static float MusicVolume
    {
        get
        {
            if (PlayerPrefs.HasKey("MusicVolume"))
            {
                return PlayerPrefs.GetFloat("MusicVolume");
            }
            else
            {
                m_instance.musicBus.getVolume(out float volume, out _);
                MusicVolume = volume;
                return volume;
            }
        }
        set
        {
            PlayerPrefs.SetFloat("MusicVolume", value);
            PlayerPrefs.Save();
            m_instance.musicBus.setVolume(value);
        }
    }

    /// <summary>
    /// Read by the map before teleporting.
    /// </summary>
    public static bool AllowTeleport { get => m_instance.allowTeleport; set => m_instance.allowTeleport = value; }

}
