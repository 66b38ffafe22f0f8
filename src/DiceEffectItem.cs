/*
 * Item subclass that adds one EffectGroup field, set in the inspector.
 */
using UnityEngine;

public class DiceEffectItem : Item
{
    public EffectGroup effect;
}
