/*
 * Restores the volume and sensitivity sliders from PlayerPrefs on Start and writes each change
 * back. Volume is applied to the AudioListener only while the Volume flag is 1. The zoom slider
 * passes its value to the Player's ZoomIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderHandler : MonoBehaviour {

    public Slider volumeSlider;
    public Text volumeText;

    public Slider sensitivitySlider;
    public Text sensitivityText;

    public Slider zoomSlider;

    void Start()
    {
        float volumeSavedValue = PlayerPrefs.GetFloat("VolumeSlider");
        volumeSlider.value = volumeSavedValue;
        // The cast truncates, so 0.75 shows "75 %" and 0.999 shows "99 %".
        volumeText.text = (int)(volumeSlider.value * 100f) + " %";

        // TransitionManager's SoundButton sets Volume to 1 or 0; any other value leaves the
        // listener untouched.
        if (PlayerPrefs.GetInt("Volume") == 1)
        {
            AudioListener.volume = volumeSlider.value;
        }

        sensitivitySlider.value = PlayerPrefs.GetFloat("Sensitivity");
        sensitivityText.text = sensitivitySlider.value.ToString("0.0");
    }

    public void OnVolumeChanged() {
        if (PlayerPrefs.GetInt("Volume") == 1)
        {
            AudioListener.volume = volumeSlider.value;
        }
        volumeText.text = (int)(volumeSlider.value * 100f) + " %";
        PlayerPrefs.SetFloat("VolumeSlider", volumeSlider.value);
    }

    public void OnSensitivityChanged(){
        PlayerPrefs.SetFloat("Sensitivity", sensitivitySlider.value);
        sensitivityText.text = sensitivitySlider.value.ToString("0.0");
    }

    public void OnZoomSliderChanged() {
        // The slider value is truncated, so 2.7 selects index 2.
        GameObject.FindWithTag("Player").GetComponent<Player>().ZoomIndex = (int)zoomSlider.value;
    }
}
