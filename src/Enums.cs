/*
 * Nests Text_Type, the styles a run of text can be marked with.
 */
using UnityEngine;
using TMPro;

public class Enums
{
    public enum Text_Type
    {
        Bold,
        Italics,
        Increase_Next,
        Popup,
        Normal
    }
}
