/*
 * Serializable record of an item's name, sprite, type and multiline description.
 */
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public class ItemData
{
    public string itemName;
    public Sprite sprite;
    public ItemType itemType;
    [Multiline]
    public string description;
}
