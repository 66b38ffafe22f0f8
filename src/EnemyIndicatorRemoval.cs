/*
 * When an object tagged Player enters this trigger, every object in killList is destroyed, and the
 * trigger can fire again later.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyIndicatorRemoval : MonoBehaviour
{
    public List<GameObject> killList;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("Player"))
        {
            for(int i = 0; i < killList.Count; i++)
                Destroy(killList[i].gameObject);
        }
    }
}
