using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossRoomEnter : MonoBehaviour
{
    public GameObject boss;
    public GameObject noTurningBack;
    GameObject player;
    public float delay;
    public float cameraHoldTime;
    public Vector2 cameraPos;
    public float zoom;
    private bool canKill;

    void Start()
    {
        // The boss stays hidden until the player enters the room, so its Start and spawn routine
        // don't run before then.
        boss.SetActive(false);
    }

    void OnTriggerEnter(Collider collision) //When the player enters the room, snake idles in corner
    {
        if (collision.CompareTag("Player")) 
        {
            player = collision.gameObject;

            StartCoroutine(SpawnBoss());
            
            NoTurningBack();
        }
    }

    private IEnumerator SpawnBoss() //Timer before boss snake starts moving
    {
	    // The music parameter is set straight away, and the boss appears only after the delay.
	    Manager.GetCamera.SetFmodParameter("Boss", 2);
	    yield return new WaitForSeconds(delay);
        boss.SetActive(true);
        canKill = true;


        // Removes only this component, so the coroutine finishing here is its final action and the
        // trigger can't fire again.
        Destroy(this); //Kills its self
    }

    private void NoTurningBack() //Locks doors
    {

        noTurningBack.SetActive(true);
    }

    void Update()
    {
	     
    }


}
