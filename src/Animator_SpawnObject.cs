using UnityEngine;

/// <summary>
/// Spawns a prefab at the animator's position plus offset when the state enters, or on exit when
/// onEnter is false.
/// </summary>
public class Animator_SpawnObject : StateMachineBehaviour
{
    public GameObject objectToSpawn;
    public Vector3 offset;
    public bool onEnter;

    override
    public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Only one of the two callbacks spawns, so each state pass creates exactly one object.
        if(onEnter)
            GameObject.Instantiate(objectToSpawn, animator.transform.position + offset, objectToSpawn.transform.rotation);
    }

    override
    public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!onEnter)
            GameObject.Instantiate(objectToSpawn, animator.transform.position + offset, objectToSpawn.transform.rotation);
    }
}
