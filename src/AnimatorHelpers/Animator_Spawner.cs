/*
 * Instantiates entries of objectArray at this object's position plus each entry's offset, and can
 * destroy its own GameObject.
 */
using UnityEngine;

namespace AnimatorHelpers
{
    public class Animator_Spawner : MonoBehaviour
    {
        public AnimatorSpawnableObject[] objectArray;

        void SpawnObject(int index)
        {
            // An index at or beyond the array length spawns nothing; the copy keeps the prefab's
            // own rotation.
            if (objectArray.Length > index)
            {
                AnimatorSpawnableObject objectToSpawn = objectArray[index];
                Instantiate(objectToSpawn.objectToSpawn, transform.position + objectToSpawn.offset, objectToSpawn.objectToSpawn.transform.rotation);
            }
        }

        void DestroyAnimator()
        {
            Destroy(gameObject);
        }
    }
}
