/*
 * Pairs a prefab to spawn with a positional offset, editable in the inspector.
 */
using UnityEngine;

namespace AnimatorHelpers
{
    [System.Serializable]
    public struct AnimatorSpawnableObject
    {
        public GameObject objectToSpawn;
        public Vector3 offset;
    }
}
