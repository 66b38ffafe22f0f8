using FMODUnity;
using UnityEngine;

public class FMODTrigger : MonoBehaviour
{
    public string param;
    public float value;
    private bool triggered;
    public bool triggerOnce = true;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// When triggerOnce is set, only the first player entry sets the parameter; later entries just
    /// keep triggered true.
    /// </summary>
    private void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("Player"))
        {
            if (!triggerOnce || !triggered)
                Manager.GetCamera.SetFmodParameter(param, value);
            triggered = true;
        }
    }
}
