/*
 * Handles the boss head's sound and contact. Init, called by Boss_1 at the end of spawning, adds
 * an emitter that plays the move sound until destroyed and caches the parent Boss_1. While the
 * boss is active, contact pushes any rigidbody away with an explosion force and lets Boss_1
 * reverse the head. PlayScream reschedules itself after a random delay.
 */
using Random = UnityEngine.Random;
using UnityEngine;
using FMODUnity;

public class Boss_1_head : MonoBehaviour
{
	[EventRef]
	public string screamEvent;
	[EventRef]
	public string moveEvent;
	private GameObject bossParent;
	private Boss_1 script;
	public float minScreamDelay = 1 , maxScreamDelay = 5;

	public void Init() {

		StudioEventEmitter emitter = gameObject.AddComponent<FMODUnity.StudioEventEmitter>();
		emitter.StopEvent = FMODUnity.EmitterGameEvent.ObjectDestroy;
		emitter.Event = moveEvent;
		emitter.Play();

		bossParent = transform.parent.gameObject;
		script = bossParent.GetComponent<Boss_1>();

	}

	private void PlayScream() {
		RuntimeManager.PlayOneShotAttached(screamEvent, gameObject);
		Invoke("PlayScream", Random.Range(minScreamDelay, maxScreamDelay));
	}

	void OnCollisionEnter(Collision collision)
	{
		if (script.bossActive)
		{
			if(collision.gameObject.GetComponent<Rigidbody>())
				collision.gameObject.GetComponent<Rigidbody>().AddExplosionForce(10, transform.position, 5);
			script.HeadCollision(collision);
		}
	}

}
