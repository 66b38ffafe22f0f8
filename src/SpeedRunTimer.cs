/*
 * Shows elapsed time as minutes:seconds:hundredths on the attached text once running is set. F11
 * toggles visibility by switching the text between white and clear.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class SpeedRunTimer : MonoBehaviour
{
    public bool active;
    [HideInInspector]
    public bool running;
    float elapsedTime;
    TextMeshProUGUI ui;

    void Start()
    {
        ui = GetComponent<TextMeshProUGUI>();

        // Two toggles leave active as set in the inspector but apply the matching color: white if
        // it starts true, clear if it starts false.
        ToggleVisible();
        ToggleVisible();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F11))
            ToggleVisible();

        if (running)
        {
            elapsedTime += Time.deltaTime;

            TimeSpan t = TimeSpan.FromSeconds(elapsedTime);

            // E.g. 75.437 seconds shows 01:15:43. Minutes is the TimeSpan component, so hours are
            // not shown.
            string answer = t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00") + ":" + (t.Milliseconds / 10).ToString("00");
            ui.SetText(answer);
        }
    }

    public void ToggleVisible()
    {
        if (active)
        {
            ui.color = Color.clear;
            active = false;
        }
        else if (!active)
        {
            ui.color = Color.white;
            active = true;
        }
    }
}
