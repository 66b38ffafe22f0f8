/*
 * Pairs a sprite with a probability that the inspector limits to zero through one.
 */
using System;
using UnityEngine;

[Serializable]
public struct RandomSpriteContainer
{
    public Sprite sprite;
    [Range(0,1)] public float probability;
}
