/*
 * Plays particle systems and destroys the object once time seconds have passed. In the editor,
 * time can follow the root system's duration.
 */
using UnityEngine;

public class TimedParticles : MonoBehaviour
{
    public float time;
    private float currentTime;

    public bool fireOnStart;
    
    public bool autoUpdateTime = true;

    void Start()
    {
        if (fireOnStart)
        {
            FireParticles();
        }
    }

    public void FireParticles()
    {
        if(GetComponent<ParticleSystem>()) {
            GetComponent<ParticleSystem>().Play();
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            // Each direct child must carry a ParticleSystem; only the root is checked for one.
            transform.GetChild(i).GetComponent<ParticleSystem>().Play();
        }
    }

    private void OnValidate()
    {
        if (autoUpdateTime)
            time = GetComponent<ParticleSystem>().main.duration;
    }

    private void Update()
    {
        // The check comes before the time is added, so the object is destroyed on the frame after
        // the count first passes time.
        if(currentTime > time)
        {
            Destroy(gameObject);
        }
        currentTime += Time.deltaTime;
    }
}
