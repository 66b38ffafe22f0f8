/*
 * A target that meets the IEnemy interface with no room, activation or death behavior. Each frame
 * it only fades its drop shadow toward black and eases its sprite color back to the color it had
 * at Start.
 */
using UnityEngine;

public class TrainingDummy : MonoBehaviour, IEnemy
{
    public LayerMask collisionMask;

    SpriteRenderer renderer;
    SpriteRenderer dropShadow;

    Color original;
    // Start is called before the first frame update
    void Start()
    {
        // Needs children named Sprite and DropShadow; the shadow starts clear and reaches black
        // through ColorUpdate.
        renderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
        original = renderer.color;

        dropShadow = transform.Find("DropShadow").GetComponent<SpriteRenderer>();
        dropShadow.color = Color.clear;

        transform.rotation = Quaternion.identity;
    }

    Vector3 lastDir;
    Vector3 lastPos;

    // Update is called once per frame
    void Update()
    {
        CooldownUpdate();
        ColorUpdate();
    }

    void CooldownUpdate()
    {
    }

    void ColorUpdate()
    {
        // A factor of deltaTime times 10 closes about a tenth of the remaining gap per frame at
        // 100 frames per second.
        dropShadow.color = Color.Lerp(dropShadow.color, Color.black, Time.deltaTime * 10);
        renderer.color = Color.Lerp(renderer.color, original, Time.deltaTime * 10);
    }

    public EnemyType EnemyType => EnemyType.Melee;

    public void AddToRoom(OnEnemyDeath onDeath)
    {
    }

    public void ActivateEnemy()
    {
    }

    /// <summary>
    /// Returns 1 whatever the dummy's state.
    /// </summary>
    public float GetDoT()
    {
        return 1;
    }

    public void Kill()
    {
    }
}
