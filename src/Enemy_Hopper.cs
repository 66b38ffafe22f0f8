/*
 * Melee enemy that, once the player has come within a jittered aggro range, hops toward the player
 * with an impulse each time a randomised cooldown runs out, flipping its sprite to face the hop.
 * Kill spawns particles, calls the death callback stored by AddToRoom if one was given, adds one
 * to the saved Kills count and destroys the enemy.
 */
using UnityEngine;

public class Enemy_Hopper : MonoBehaviour, IEnemy
{
    Transform player;
    private Rigidbody2D rigidbody;
    public GameObject deathParticles;

    public float aggroRange = 9f;
    bool foundPlayer;
    public float hopTime = 1.0f;
    public float hopForce = 10f;

    public float hopCooldown;
    public float generatedHopTime;

    private OnEnemyDeath onDeath;
    public EnemyType EnemyType => EnemyType.Melee;
    void Update()
    {
        // The random jitter of up to one unit blurs the aggro edge, and foundPlayer is never
        // cleared once set.
        if (Vector2.Distance(player.position + (Vector3)Random.insideUnitCircle, transform.position) < aggroRange)
        {
            foundPlayer = true;
        }
        if (foundPlayer && hopCooldown == 0)
        {
            GetComponentInChildren<Animator>().Play("Hop");
            // With hopTime 1 this rolls 0.5 to 1.5, but the clamp below caps it at hopTime, so
            // waits run from about 0.5 to 1 second.
            hopCooldown = hopTime + Random.Range(-hopTime * 0.5f, hopTime * 0.5f);
            if ((player.position - transform.position).x < 0)
            {
                GetComponentInChildren<SpriteRenderer>().flipX = true;
            }
            else
            {
                GetComponentInChildren<SpriteRenderer>().flipX = false;
            }
            rigidbody.AddForce((player.position - transform.position).normalized * hopForce * Random.Range(1, 2), ForceMode2D.Impulse);
        }
        hopCooldown = Mathf.Clamp(hopCooldown - Time.deltaTime, 0, hopTime);
    }
    private void Start()
    {
        player = Manager.GetPlayer.transform;
        rigidbody = GetComponent<Rigidbody2D>();
    }

    public void AddToRoom(OnEnemyDeath onDeath)
    {
        this.onDeath = onDeath;
    }

    public void Kill()
    {
        Instantiate(deathParticles, transform.position, deathParticles.transform.rotation);
        onDeath?.Invoke();
        PlayerPrefs.SetInt("Kills", PlayerPrefs.GetInt("Kills") + 1);
        PlayerPrefs.Save();
        Destroy(gameObject);
    }

    public void ActivateEnemy()
    {
        
    }
}
