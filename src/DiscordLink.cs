/*
 * Logs a custom analytics event carrying the current play time, then opens an external community
 * invite link.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class DiscordLink : MonoBehaviour
{
    public void Pressed()
    {
        AnalyticsEvent.Custom("discord_signup", new Dictionary<string, object>
        {
            { "playtime", Time.time },
        });

        Application.OpenURL("https://invite.example/community");
    }
}
