/*
 * Spawns rounds of strikes around an origin for as long as its room holds enemies. TriggerEffect
 * copies the settings and starts the routine, which destroys this holder object when the storm
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class ThunderStrikeEffect : MonoBehaviour
{
    private int thunderStrikeCount = 2;
    private float thunderStrikeInterval = 0.2f;
    private float thunderstrikeRadius = 5f;
    private float thunderStrikeDelay = 2f;
    private GameObject thunderStrike;
    private Vector3 origin;

    public IEnumerator ThunderStrikeRoutine()
    {
        var randPos = origin;
        var room = WorldGenManager.GetRoomAtPosition(origin);
        var firstRun = true;
        // One round always runs; with no room at the origin the loop stops after it.
        while (firstRun || (room && room.enemiesInRoom > 0))
        {
            firstRun = false;
            for (var j = 0; j < thunderStrikeCount; ++j)
            {
                // insideUnitCircle lies in the XY plane, and each point is moved to the nearest
                // NavMesh spot within 10 units.
                NavMesh.SamplePosition(origin + (Vector3)Random.insideUnitCircle * thunderstrikeRadius, out var hit, 10f,
                                       NavMesh.AllAreas);
                Instantiate(thunderStrike, hit.position, thunderStrike.transform.rotation);
                Manager.GetCamera.SetScreenShake(0.1f, 1f);
                yield return new WaitForSeconds(thunderStrikeInterval);
            }

            // Example: count 2 and interval 0.2 give 0.4 s of strikes plus 0.2 s here, so the room
            // check repeats every 0.6 s.
            yield return new WaitForSeconds(thunderStrikeInterval);
        }

        Destroy(gameObject);
    }

    public void TriggerEffect(GameObject objectToSpawn, Vector3 origin, int count, float interval, float radius, float delay)
    {
        thunderStrike = objectToSpawn;
        this.origin = origin;
        thunderStrikeCount = count;
        thunderStrikeInterval = interval;
        thunderstrikeRadius = radius;
        thunderStrikeDelay = delay;
        StartCoroutine(ThunderStrikeRoutine());
    }
}
