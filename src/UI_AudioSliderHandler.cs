/*
 * Links a volume slider to the Manager's music or sound-effect volume, which the isMusicSlider
 * flag chooses. The slider starts at the stored value, and each change is written back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AudioSliderHandler : MonoBehaviour
{
    public bool isMusicSlider;
    Slider slider;
    // Start is called before the first frame update
    void Start()
    {
        slider = GetComponent<Slider>();

        if (isMusicSlider)
        {
            slider.value = Manager.MusicVolume;
        }
        else
        {
            slider.value = Manager.AudioVolume;
        }

        // Added after the initial value is set, so that first assignment is not written back.
        slider.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnValueChanged(float val)
    {
        if (isMusicSlider)
        {
            Manager.MusicVolume = val;
        }
        else
        {
            Manager.AudioVolume = val;
        }
    }
}
