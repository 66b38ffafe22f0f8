/*
 * Marks an enemy spawn location: HasEnemyType checks typeToSpawn, and Position returns a random
 * point within spawnRadius of the transform, rolled anew each read.
 */
using UnityEngine;

public class Room_SpawnPoint : MonoBehaviour
{
    public float spawnRadius;
    public EnemyType[] typeToSpawn = new EnemyType[1];

    public bool HasEnemyType(EnemyType type)
    {
        foreach (var item in typeToSpawn)
        {
            if (item == type)
            {
                return true;
            }
        }
        return false;
    }

    public Vector3 Position
    {
        get
        {
            return transform.position + (Vector3)Random.insideUnitCircle * spawnRadius;
        }
    }
}
