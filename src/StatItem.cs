/*
 * Item subclass that adds one Stats field, set in the inspector.
 */
using UnityEngine;

public class StatItem : Item
{
    public Stats stats;
}
