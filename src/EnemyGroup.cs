/*
 * Holds an inspector-set array of GameObjects and has no behaviour of its own.
 */
using UnityEngine;

public class EnemyGroup : MonoBehaviour
{
    public GameObject[] enemiesToSpawn;
}
