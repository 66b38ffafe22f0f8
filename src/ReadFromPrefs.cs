/*
 * Syncs a Toggle or Slider on this object with a PlayerPrefs entry under key, loading it at start
 * and saving each change, optionally making the camera reload prefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReadFromPrefs : MonoBehaviour
{
    public string key;
    public bool updateManager;
    
    // Start is called before the first frame update
    void Start()
    {
        var toggle = GetComponent<Toggle>(); 
        var slider = GetComponent<Slider>(); 
        
        // The toggle is wired only when the key already exists, so without a saved value toggling
        // writes nothing.
        if (toggle && PlayerPrefs.HasKey(key))
        {
            // The listener is added before isOn is set, so a saved value that differs from the
            // current state is written straight back.
            toggle.onValueChanged.AddListener(OnToggleChanged);
            
            if (PlayerPrefs.GetInt(key) == 0)
            {
                toggle.isOn = false;
            }
            else
            {
                toggle.isOn = true;
            }
        }

        if (slider)
        {
            // Here the value is set before the listener is added, so loading does not cause a
            // save.
            if (PlayerPrefs.HasKey(key))
                slider.value = PlayerPrefs.GetFloat(key);
            
            slider.onValueChanged.AddListener(OnSliderChanged);
        }
    }

    public void OnToggleChanged(bool val)
    {
        int i = 0;
        if (val) i = 1;
        PlayerPrefs.SetInt(key, i);
        PlayerPrefs.Save();
        
        if (updateManager)
            Manager.GetCamera.LoadPrefs();
    }
    
    public void OnSliderChanged(float val)
    {
        PlayerPrefs.SetFloat(key, val);
        PlayerPrefs.Save();
        
        if (updateManager)
            Manager.GetCamera.LoadPrefs();
    }
}
