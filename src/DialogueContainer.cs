/*
 * Holds one serializable dialogue line: speaker, expression, text, and per-line flags for ending,
 * triggers, delay and confirmation.
 */
using System;
using UnityEngine;

[Serializable]
public struct DialogueContainer
{
    public Character character;
    public Expression expression;
    [TextArea(5, 10)] public string content;
    public bool endDialogue;
    public GameObject[] triggers;
    public bool playTriggerAtEndInstead;
    public float delay;
    public bool showStatic;
    public bool skipConfirmation;
}
