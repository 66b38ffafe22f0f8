/*
 * Stationary turret that fires in one of four fixed directions at fireRate shots per second until
 * the room it stands in has no enemies left, then idles on a direction-specific start sprite.
 * OnEnable caches its position and picks the offset that sets both the bullet's spawn point and
 * its travel direction. Update runs the fire timer and the stop check.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy_Turret : MonoBehaviour
{
    public Projectile bulletPrefab;
    public float fireRate = 1;

    public List<Sprite> startSprites;

    public GameObject turretShootParticles;

    public Direction direction;

    SpriteRenderer rend;

    Animator anim;

    private Vector3 pos;

    private float xOffset;
    private float yOffset;
    private float rotationValue;

    private float time;

    private Room_Manager currentRoom;
    private bool stopShooting;

    public enum Direction { Up, Left, Right, Down }
    void OnEnable()
    {
        rend = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        pos = transform.position;


        // Each offset doubles as the bullet direction once normalised; Left, for example, gives
        // (-0.2, 0) and so fires along -X.
        switch (direction)
        {
            case Direction.Up:
                rotationValue = 270;
                xOffset = 0f;
                yOffset = 0.2f;
                break;

            case Direction.Left:
                rotationValue = 0;
                xOffset = -0.2f;
                yOffset = 0;
                break;

            case Direction.Right:
                rotationValue = 180;
                xOffset = 0.2f;
                yOffset = 0;
                break;

            case Direction.Down:
                rotationValue = 90;
                xOffset = 0f;
                yOffset = -0.7f;
                break;
        }

        anim.SetFloat("fireRate", fireRate);
        // Animator speed follows fireRate, and the clip is chosen by enum name, such as FireUp.
        anim.Play("Fire" + direction.ToString());


        // If no room is found here, the stop check in Update never passes and the turret shoots
        // forever.
        currentRoom = WorldGenManager.GetRoomAtPosition(transform.position);
    }

    public void SpawnBullet()
    {
        // Spawns from the position cached in OnEnable, at z = -1, not from the current transform.
        Projectile p = Instantiate(bulletPrefab, new Vector3((pos.x + xOffset), (pos.y + yOffset), -1), Quaternion.identity);
        p.InitProjectile(1, DamageSource.hostile, new Vector2(xOffset, yOffset).normalized, Vector2.zero, null, Vector2.zero);

        p.GetComponent<CapsuleCollider>().center = new Vector3((xOffset / 2), (yOffset / 4), 0.2f);

        if (turretShootParticles)
        {
            // Particles are turned half a turn from rotationValue; for Up that is 270 + 180 = 450,
            // the same as 90 degrees.
            Instantiate(turretShootParticles, p.transform.position + (yOffset * Vector3.up * 0.5f), Quaternion.Euler(0, 0, rotationValue + 180));
        }
    }


    void Update()
    {
        if (!stopShooting && currentRoom && currentRoom.enemiesInRoom <= 0)
        {
            stopShooting = true;

            anim.Play("Idle");

            // startSprites is indexed Up 0, Left 1, Right 2 and Down 3, so it needs all four
            // entries.
            switch (direction)
            {
                case Direction.Up:
                    GetComponent<SpriteRenderer>().sprite = startSprites[0];
                    GetComponent<SpriteRenderer>().flipX = false;
                    xOffset = 0f;
                    yOffset = 0.2f;
                    break;
                case Direction.Left:
                    GetComponent<SpriteRenderer>().sprite = startSprites[1];
                    GetComponent<SpriteRenderer>().flipX = false;
                    xOffset = -0.2f;
                    yOffset = 0;
                    break;
                case Direction.Right:
                    GetComponent<SpriteRenderer>().sprite = startSprites[2];
                    GetComponent<SpriteRenderer>().flipX = true;
                    xOffset = 0.2f;
                    yOffset = 0;
                    break;
                case Direction.Down:
                    GetComponent<SpriteRenderer>().sprite = startSprites[3];
                    GetComponent<SpriteRenderer>().flipX = false;
                    xOffset = 0f;
                    yOffset = -0.2f;
                    break;
            }
        }

        if (!stopShooting)
        {
            time += Time.deltaTime * fireRate;

            // With fireRate 2 the timer reaches 1 every 0.5 seconds; resetting to zero drops any
            // overshoot.
            if (time >= 1)
            {
                SpawnBullet();
                time = 0;
            }
        }
    }
}
