/*
 * Eases a charge bar toward an accumulated target and plays an animation state for each change:
 * "Add" below the maximum, "Max" at or above it, and "Idle" on reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ChargeBar : MonoBehaviour
{
    Slider slider;
    Animator sliderAnimator;

    float sliderToValue;

    bool maxValueReached;

    void Start()
    {
        slider = GetComponentInChildren<Slider>();
        sliderAnimator = slider.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Uses scaled time, so the bar holds still while the time scale is 0.
        slider.value = Mathf.Lerp(slider.value, sliderToValue, Time.deltaTime * 5f);
    }

    public void AddCharge(int amount)
    {
        // The target is not clamped; for example, with a maximum of 10, charges of 4, 4 and 4 give
        // 12, which plays "Max".
        sliderToValue += amount;

        if (sliderToValue >= slider.maxValue)
        {
            sliderAnimator.Play("Max");
            maxValueReached = true;
        }
        else
        {
            sliderAnimator.Play("Add");
        }
    }

    public void SetSliderMax(int val)
    {
        slider.maxValue = val;
    
    }

    public void ResetSlider()
    {
        sliderAnimator.Play("Idle");
        sliderToValue = 0;
    }
}
