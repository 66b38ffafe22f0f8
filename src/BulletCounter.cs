/*
 * Shows ammunition as a fan of bullet sprites cloned from the first child object, plus a floating
 * reload prompt text. Adding or removing a bullet makes every remaining sprite fully opaque and
 * restarts a fade that Update runs each frame. ShowReloadPrompt likewise resets the prompt, which
 * Update fades out and slides back. Start must run before AddBullet so the template exists, and
 * MaxCount must be set first.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class BulletCounter : MonoBehaviour
{
    public List<SpriteRenderer> bullets = new List<SpriteRenderer>();

    private GameObject bulletPrefab;
    private TextMeshPro reloadPrompt;
    private const float reloadPromptYOffset = 0.5f;

    /// <summary>
    /// Update raises this from 0 to 1 over half a second after each change, so the bullet fade
    /// starts slowly and then speeds up.
    /// </summary>
    private float fadeMultiplier = 0;

    private int maxCount;

    private float reloadPromptFadeMultiplier = 0;

    public int MaxCount
    {
        set
        {
            maxCount = value;
        }
    }

    public void RemoveBullet()
    {
        if (bullets.Count != 0)
        {
            Destroy(bullets[bullets.Count - 1].gameObject);

            bullets.RemoveAt(bullets.Count - 1);

            ShowBullets();
        }       
    }

    public void AddBullet()
    {
        // Bullet n sits 0.4 units from the centre at -180 * n / maxCount degrees, using integer
        // division. With maxCount 6, the third bullet (n = 2) gets -60 degrees. A maxCount of zero
        // throws on this division.
        bullets.Add(Instantiate(bulletPrefab, transform.position 
            + Vector3.forward * -0.2f 
            + Quaternion.Euler(0, 0, bullets.Count * (-180) / maxCount) * Vector3.left * 0.4f,
            transform.rotation, transform).GetComponent<SpriteRenderer>());
        bullets[bullets.Count - 1].gameObject.SetActive(true);

        ShowBullets();
    }

    private void ShowBullets()
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            bullets[i].color = new Color(bullets[i].color.r, bullets[i].color.g, bullets[i].color.b, 1);
        }

        fadeMultiplier = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        bulletPrefab = transform.GetChild(0).gameObject;
        bulletPrefab.SetActive(false);

        reloadPrompt = GetComponentInChildren<TextMeshPro>();
    }

    public void ClearBullets()
    {
        // Runs once for each bullet present on entry. Each RemoveBullet call takes the last entry
        // off the list at once, although Destroy removes the object later.
        for (int i = bullets.Count - 1; i >= 0; i--)
        {
            RemoveBullet();
        }
    }

    // Update is called once per frame
    void Update()
    {
        fadeMultiplier = Mathf.Clamp01(fadeMultiplier + Time.deltaTime * 2);
        reloadPromptFadeMultiplier = Mathf.Clamp01(reloadPromptFadeMultiplier + Time.deltaTime * 2);

        for (int i = 0; i < bullets.Count; i++)
        {
            bullets[i].color = new Color(bullets[i].color.r, bullets[i].color.g, bullets[i].color.b, Mathf.Clamp01(bullets[i].color.a - Time.deltaTime * 2 * fadeMultiplier));
        }

        Color repcol = reloadPrompt.color;
        repcol.a = Mathf.Lerp(repcol.a, 0, reloadPromptFadeMultiplier * Time.deltaTime * 10);
        reloadPrompt.color = repcol;

        reloadPrompt.transform.localPosition = Vector3.Lerp(reloadPrompt.transform.localPosition, Vector3.zero - Vector3.forward * reloadPromptYOffset, Time.deltaTime * 10 * reloadPromptFadeMultiplier);
    }

    public void ShowReloadPrompt()
    {
        reloadPrompt.text = Time.time % 2 > 1 ? "Reload!" : "Throw your head!";
        reloadPrompt.transform.localPosition = new Vector3(0, 0, 0);

        reloadPromptFadeMultiplier = 0;

        Color repcol = reloadPrompt.color;
        repcol.a = 1;
        reloadPrompt.color = repcol;
    }
}
