/*
 * Serializable container for health, damage, fire rate and speed values.
 */
using System;
using UnityEngine;

[Serializable]
public class Stats
{
public int health;
public int damage;
public float fireRate;
public float speed;
}
