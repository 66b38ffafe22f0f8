/*
 * Keeps one combined UnityAction per event name: StartListening adds a listener to it,
 * StopListening removes one copy, and TriggerEvent calls them all in the order added.
 */
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Named events without arguments; listeners stay registered until they stop listening.
/// </summary>
public static class EventManager
{
    private static Dictionary<string, UnityAction> events = new Dictionary<string, UnityAction>();

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityAction listeners;
        events.TryGetValue(eventName, out listeners);
        // A new name yields null here, and null plus listener is the listener itself; adding the
        // same listener twice makes it run twice.
        events[eventName] = listeners + listener;
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        UnityAction listeners;
        if (events.TryGetValue(eventName, out listeners))
        {
            events[eventName] = listeners - listener;
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityAction listeners;
        if (events.TryGetValue(eventName, out listeners) && listeners != null)
        {
            listeners();
        }
    }
}
