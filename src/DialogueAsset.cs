/*
 * Asset holding dialogue containers; its headers list the inline text markup symbols.
 */
using UnityEngine;

public class DialogueAsset : ScriptableObject
{
    [Header("# = Bold")]
    [Header("+ = Italics")]
    [Header("*NUMBER = Set Text Speed")]
    [Header("/ = Popup")]
    public DialogueContainer[] containers;
}
