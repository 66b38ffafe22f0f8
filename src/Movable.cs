using UnityEngine;

public class Movable : MonoBehaviour, IMovable
{
    public Rigidbody rigidbody;

    [Range(0.0f, 1.0f)]
    public float knockbackResistance;

    private Vector3 currentForce;

    /// <summary>
    /// Above 0.5 the knockback is still being applied each physics step.
    /// </summary>
    public bool IsKnockedBack => currentForce.magnitude > 0.5;

    public void ApplyKnockback(Vector3 origin, float force)
    {
        if (currentForce.magnitude > 0.5)
        {
            // A new hit while already knocked back first removes 90% of the current velocity, so
            // the pushes do not stack.
            rigidbody.velocity *= 0.1f;
        }
        // Resistance 1 cancels knockback completely, and 0 keeps the full force.
        currentForce = (transform.position - origin).normalized * force * (1f - knockbackResistance);
        currentForce.z = 0;
    }

    void FixedUpdate()
    {
        if (currentForce.magnitude > 0.5)
        {
            rigidbody.AddForce(currentForce, ForceMode.Impulse);
            // The force decays by about a tenth per physics step until it falls below 0.5.
            currentForce = Vector3.Lerp(currentForce, Vector3.zero, Time.deltaTime * 10);
        }
    }
}
