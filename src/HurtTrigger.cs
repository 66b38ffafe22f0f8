/*
 * Every fourth frame, damages overlapping colliders whose tag matches any entry in
 * stringsToCompareTo. For hostile sources it also gives the player's current head one charge,
 * limited by a countdown.
 */
using UnityEngine;

public class HurtTrigger : MonoBehaviour
{
    public int damage = 1;
    public string[] stringsToCompareTo;
    public DamageSource source;

    private float chargeDelay = 0.3f;
    private float currentChargeDelay = 0f;

    private void OnTriggerStay(Collider other)
    {
        // Runs only on frames divisible by 4. A collider matching several entries is damaged once
        // per match.
        if (Time.frameCount % 4 == 0)
        {
            bool tookDamage = false;
            for (int i = 0; i < stringsToCompareTo.Length; i++)
            {
                if (other.CompareTag(stringsToCompareTo[i]))
                {
                    other.GetComponent<IDamageable>().DealDamage(damage, gameObject, DamageType.Normal);
                    tookDamage = true;
                }
            }

            // The countdown starts at 0, so the first hit only decrements it and a later hit
            // grants the charge. It then resets to 0.3/4 = 0.075 and drops by one frame's delta
            // per check.
            if (tookDamage && source == DamageSource.hostile && currentChargeDelay < 0f)
            {
                Manager.GetPlayer.currentHead.AddCharge(1);
                currentChargeDelay = chargeDelay / 4;
            }
            else
            {
                currentChargeDelay -= Time.deltaTime;
            }
        }
    }
}
