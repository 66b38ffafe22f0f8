/*
 * Holds thunder strike fields and two coroutines, THUN waiting one end of frame and DER waiting
 * 0.1 s; Start does nothing and starts neither.
 */
using System.Collections;
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
    public GameObject thunderStrike;
    private int numberOfStrikes = 2;
    private Vector3 roomSize, randomPos;
    private float timerTime;

    // Start is called before the first frame update
    private void Start()
    {
    }

    private IEnumerator THUN()
    {
        yield return new WaitForEndOfFrame();
    }

    private IEnumerator DER()
    {
        yield return new WaitForSeconds(.1f);
    }
}
