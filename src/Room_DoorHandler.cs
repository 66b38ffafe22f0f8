/*
 * When openDoors is called, marks the room complete and unlocks each Room_Door found under this
 * object's parent; the other methods do nothing.
 */
using UnityEngine;

public class Room_DoorHandler : MonoBehaviour
{
    bool isRoomComplete = false;

    void Start()
    {
    }

    void Update()
    {

    }

    /// <summary>
    /// Marks the room complete and unlocks its doors.
    /// </summary>
    public void openDoors()
    {
        isRoomComplete = true;
        // Searching from the parent reaches doors on sibling objects as well as this object's own
        // children.
        Room_Door[] doors = transform.parent.GetComponentsInChildren<Room_Door>();
        for (int i = 0; i < doors.Length; i++)
        {
            doors[i].SetLocked(false);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Door" && isRoomComplete == true)
        {
        }
    }
}
