/*
 * One-shot door trigger that, on player contact or RemoteActivate, discovers the parent door's
 * room, plays the door-close sound, disarms itself and sets the camera's FMOD Slow parameter to 1
 * or 0 from playSlowMusic.
 */
using FMODUnity;
using UnityEngine;

public class Room_DoorTrigger : MonoBehaviour
{

	public bool playSlowMusic = false;
	public bool triggerActive = true;

    private void OnTriggerEnter(Collider collision)
    {
		if (collision.CompareTag("Player") && triggerActive)
		{
			// A detached head is moved onto the player before the room is discovered.
			if (!Manager.GetPlayer.currentHead.Attached)
            {
				Manager.GetPlayer.currentHead.transform.position = Manager.GetPlayer.transform.position;
			}

			transform.parent.GetComponent<Room_Door>().roomManager.DiscoverRoom();
			
			RuntimeManager.PlayOneShot("event:/Environment/DoorClose");

			// This is cleared here and by Room_Door.DisableTrigger, and nothing shown sets it back
			// to true.
			triggerActive = false;

            if (playSlowMusic)
            {
				Manager.GetCamera.SetFmodParameter("Slow", 1);
            }
            else
            {
				Manager.GetCamera.SetFmodParameter("Slow", 0);
			}
		}
    }

	public void RemoteActivate()
	{
		if(triggerActive)
		{
			transform.parent.GetComponent<Room_Door>().roomManager.DiscoverRoom();

			RuntimeManager.PlayOneShot("event:/Environment/DoorClose");

			triggerActive = false;

			if (playSlowMusic)
			{
				Manager.GetCamera.SetFmodParameter("Slow", 1);
			}
			else
			{
				Manager.GetCamera.SetFmodParameter("Slow", 0);
			}
		}
	}
}
