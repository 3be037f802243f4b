/*
 * On first run, stores default settings: sound on, volume 0.5, sensitivity 5.5, the Ads flag and
 * blood on. It then applies the saved sound state to the sound button's sprite, the AudioListener
 * and the volume slider and text. Start shows the top bar at once if the splash screen has already
 * been shown, and otherwise after ScreenManager's lifeTime delay. When "NextCalled" is set, Start
 * reopens the level selection panel and clears the flag, so this happens once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Initialization : MonoBehaviour
{
    public GameObject soundButton;
    public Slider volumeSlider;
    public Text volumeText;

    public AudioClip[] musics;

    private void Awake()
    {
        

        
        // "Volume" is an on/off switch (1 on, 0 off), while "VolumeSlider" holds the level from 0
        // to 1.
        if (!PlayerPrefs.HasKey("Volume"))
        {
            PlayerPrefs.SetInt("Volume", 1);
            PlayerPrefs.Save();
        }
        if (!PlayerPrefs.HasKey("VolumeSlider"))
        {
            PlayerPrefs.SetFloat("VolumeSlider", 0.5f);
            PlayerPrefs.Save();
        }

        if (!PlayerPrefs.HasKey("Sensitivity"))
        {
            PlayerPrefs.SetFloat("Sensitivity", 5.5f);
            PlayerPrefs.Save();
        }

 
        int soundControl = PlayerPrefs.GetInt("Volume");
        float volumeControl = PlayerPrefs.GetFloat("VolumeSlider");

        // Muting zeroes the listener but keeps VolumeSlider, so turning sound on again restores
        // the earlier level. Values other than 0 or 1 skip both branches.
        if (soundControl == 0)
        {
            ButtonTransition trans = soundButton.GetComponent<ButtonTransition>();
            soundButton.GetComponent<Image>().sprite = trans.unpressed;
            AudioListener.volume = 0f;
        }
        else if (soundControl == 1)
        {
            ButtonTransition trans = soundButton.GetComponent<ButtonTransition>();
            soundButton.GetComponent<Image>().sprite = trans.pressed;
            AudioListener.volume = volumeControl;
        }

        volumeSlider.value = volumeControl;
        // The cast truncates, so a slider value of 0.5 shows "50 %" and 0.555 shows "55 %".
        volumeText.text = (int)(volumeSlider.value * 100) + " %";

        if (PlayerPrefs.GetInt("Volume") == 1)
        {
            AudioListener.volume = volumeSlider.value;
        }

        // MainMenu shows ads while "no_ads" is 0 or "Ads" is 1.
        if (!PlayerPrefs.HasKey("Ads"))
        {
            PlayerPrefs.SetInt("Ads", 0);
        }
        if (!PlayerPrefs.HasKey("Blood"))
        {
            PlayerPrefs.SetInt("Blood", 1);
        }

      
    }
    private void Start()
    {
        if (ScreenManager.SplashShown == true)
        {
            ScreenManager.GetChild("CanvasTopBar", "TopBar").SetActive(true);
            //activate last panel
            if (PlayerPrefs.GetInt("NextCalled") == 1)
            {

                ScreenManager.SetActive("LevelSelectionPanel").GetComponent<LevelInfo>().Reload();
                PlayerPrefs.DeleteKey("NextCalled");
            }
        }
        else
        {
            // Invoke finds the method by its name string, so renaming ShowSoundButton stops this
            // call without a compile error.
            Invoke("ShowSoundButton", ScreenManager.Instance.lifeTime);
        }



    }
    private void ShowSoundButton()
    {
        ScreenManager.GetChild("CanvasTopBar", "TopBar").SetActive(true);
    }
}
