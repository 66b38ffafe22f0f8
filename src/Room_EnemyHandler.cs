/*
 * Spawns its enemy prefabs as children at its own position in Start, then opens the room's doors
 * once no children remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class Room_EnemyHandler : MonoBehaviour
{
    public List<GameObject> enemiesToSpawn;
    public List<GameObject> enemiesInRoom;

    public GameObject doorHandler;

    private void Start()
    {
        for (int i = 0; i < enemiesToSpawn.Count; i++)
        {
            GameObject n = Instantiate(enemiesToSpawn[i], transform.position, enemiesToSpawn[i].transform.rotation);
            n.transform.parent = gameObject.transform;
            enemiesInRoom.Add(n);
        }
    }

    private void Update()
    {
        // Child count stands for living enemies; once it hits zero, openDoors runs again every
        // frame.
        if (gameObject.transform.childCount < 1)
        {
            doorHandler.GetComponent<Room_DoorHandler>().openDoors();
        }
    }
}
