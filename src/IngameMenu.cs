/*
 * Runs the in-game menu. It opens and closes its options, help, map and exit panels through each
 * panel's Animator "Open" and "Close" states, and flags record which panels are open. Options and
 * help close each other, and Close shuts every open panel, including the inventory, before hiding
 * the menu. Restart and ExitToMenu report playtime, kills and deaths to analytics, reset the time
 * scale and load a scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class IngameMenu : MonoBehaviour
{
    public Animator Options;
    public Animator Buttons;
    public Animator Help;
    public Animator Exit;

    [HideInInspector]
    public bool optionsOpen = false;
    bool helpOpen = false;
    string startSceneName;

    /// <summary>
    /// Found in Start, so Open and Close need Start to have run first.
    /// </summary>
    IngameMenu_Map map;

    bool mapOpen = false;

    void Update()
    {
        // The gamepad's east button backs out of an open options panel or map.
        if(optionsOpen && UnityEngine.Experimental.Input.Gamepad.current != null && UnityEngine.Experimental.Input.Gamepad.current.buttonEast.wasJustPressed)
        {
            CloseOptions();
            // Button and selectable indices here and below count in hierarchy order, so reordering
            // children changes which control gets focus.
            GetComponentsInChildren<Button>()[1].Select();
        }
        
        if(mapOpen && UnityEngine.Experimental.Input.Gamepad.current != null && UnityEngine.Experimental.Input.Gamepad.current.buttonEast.wasJustPressed)
        {
            CloseMap();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        map = GetComponentInChildren<IngameMenu_Map>();

        // Restart reloads the scene that was active when the menu started, not whatever is active
        // later.
        startSceneName = SceneManager.GetActiveScene().name;
    }

    public void Open()
    {
        SetFocus(0);
        // Re-enables raycasts on the map so the pointer can reach it again.
        map.SetRaycastTarget(true);

        Buttons.Play("Open");
        SetInteractable(gameObject, true);
    }

    public void Close()
    {
        // Each open panel is closed first so that its flags and controls are reset before the menu
        // itself closes.
        if (optionsOpen)
            CloseOptions();
        if (Manager.Inventory.open)
            Manager.Inventory.Close();
        if (helpOpen)
            ToggleHelp();

        if (mapOpen)
            CloseMap();

        Buttons.Play("Close");

        map.SetRaycastTarget(false);
        SetInteractable(gameObject, false);

        // Hides the cursor again once the menu is gone.
        Cursor.visible = false;
    }

    public void ToggleOptions()
    {
        if (optionsOpen)
            CloseOptions();
        else
            OpenOptions();
    }

    public void OpenOptions()
    {
        // The map stops taking raycasts while options cover it; CloseOptions turns them back on.
        map.SetRaycastTarget(false);
        SetInteractable(Options.gameObject, true);
        // Focus goes to the fourth selectable in the options panel.
        Options.GetComponentsInChildren<Selectable>()[3].Select();
        optionsOpen = true;
        Options.Play("Open");

        // Options and help are kept mutually exclusive.
        if (helpOpen)
            ToggleHelp();
    }

    public void CloseOptions()
    {
        SetInteractable(Options.gameObject, false);
        map.SetRaycastTarget(true);
        optionsOpen = false;
        Options.Play("Close");
    }

    public void Restart()
    {
        Manager.SetDestroyOnLoad(true);
        // Missing PlayerPrefs keys count as 0.
        int kills = PlayerPrefs.HasKey("Kills") ? PlayerPrefs.GetInt("Kills") : 0;
        int deaths = PlayerPrefs.HasKey("Deaths") ? PlayerPrefs.GetInt("Deaths") : 0;
        string eventName = "level_restart";

        var parameters = new Dictionary<string, object> {
            {"playtime", Time.time},
            {"deaths", deaths},
            {"kills", kills}
        };

        AnalyticsEvent.Custom(eventName, parameters);

        // Restores normal time so the reloaded scene does not inherit a changed time scale.
        Time.timeScale = 1f;
        SceneManager.LoadScene(startSceneName);
    }

    public void SetFocus(int index)
    {
        Selectable[] selectables = GetComponentsInChildren<Selectable>();


        // Indices past the end are ignored, so a missing control leaves focus unchanged.
        if (selectables.Length > index)
        {
            print("Selected");
            print(selectables[index].name);
            selectables[index].Select();
        }
    }

    public void ShowExitPrompt()
    {
        Exit.Play("Open");
        Exit.GetComponentsInChildren<Selectable>()[1].Select();
    }

    public void OpenHelp()
    {
        if (optionsOpen)
            CloseOptions();

        Help.Play("Open");
        helpOpen = true;
    }

    public void CloseHelp()
    {
        Help.Play("Close");
        helpOpen = false;
    }

    public void ToggleHelp()
    {
        if (!helpOpen)
        {
            OpenHelp();
        }
        else
        {
            CloseHelp();
        }
    }

    public void ToggleMap()
    {
        if (!mapOpen)
        {
            OpenMap();
        }
        else
        {
            CloseMap();
        }
    }

    public void OpenMap()
    {
        mapOpen = true;
        // With a gamepad, the menu's own buttons and sliders are disabled while the map is shown
        // and re-enabled by CloseMap; without a gamepad they stay interactable.
        if (UnityEngine.Experimental.Input.Gamepad.current != null)
        {
            SetInteractable(gameObject, false);
        }
        map.ShowTarget(true);
    }

    public void CloseMap()
    {
        mapOpen = false;
        if (UnityEngine.Experimental.Input.Gamepad.current != null)
        {
            SetInteractable(gameObject, true);
        }
        // Returns focus to the sixth selectable in the menu.
        SetFocus(5);
        map.ShowTarget(false);
    }

    public void ExitToMenu()
    {
        Time.timeScale = 1f;
        int kills = PlayerPrefs.HasKey("Kills") ? PlayerPrefs.GetInt("Kills") : 0;
        int deaths = PlayerPrefs.HasKey("Deaths") ? PlayerPrefs.GetInt("Deaths") : 0;
        string sceneName = SceneManager.GetActiveScene().name;

        var parameters = new Dictionary<string, object> {
            {"playtime", Time.time},
            {"deaths", deaths},
            {"kills", kills}
        };

        // Time.time is the scaled time since the game started.
        AnalyticsEvent.LevelQuit(sceneName, parameters);

        Manager.SetDestroyOnLoad(true); 
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Toggles only Slider and Button components found under g; other selectables are left alone.
    /// </summary>
    public void SetInteractable(GameObject g, bool value)
    {
        foreach(Slider s in g.GetComponentsInChildren<Slider>())
        {
            s.interactable = value;
        }

        foreach (Button b in g.GetComponentsInChildren<Button>())
        {
            b.interactable = value;
        }
    }
}
