using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the active item and its cooldown. Manager calls StartUp and hides it before Start would
/// run, so StartUp finds the parts: a direct child named Item with an Image, and a Slider.
/// </summary>
public class ActiveItemUI : MonoBehaviour
{
    private Image itemImage;
    private Slider cooldownSlider;

    public void StartUp()
    {
        itemImage = transform.Find("Item").GetComponent<Image>();
        cooldownSlider = GetComponentInChildren<Slider>();
        cooldownSlider.maxValue = 1;
        cooldownSlider.value = 0;
    }

    public void SetSprite(Sprite sprite)
    {
        itemImage.sprite = sprite;
    }

    /// <summary>
    /// The slider runs from full to empty over time seconds of scaled time.
    /// </summary>
    public IEnumerator CoolDown(float time)
    {
        float elapsedTime = 0;
        while (elapsedTime < time)
        {
            cooldownSlider.value = 1 - elapsedTime / time;
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        cooldownSlider.value = 0;
    }
}
