/*
 * Mirrors the Ads and Blood PlayerPrefs flags on two toggles. Awake loads them, where a missing
 * key reads 0, off. Each handler stores 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleHandler : MonoBehaviour {

    public Toggle adsToggle;
    public Toggle bloodToggle;

    void Awake()
    {
        adsToggle.isOn = PlayerPrefs.GetInt("Ads") != 0;
        bloodToggle.isOn = PlayerPrefs.GetInt("Blood") != 0;
    }

    public void OnValueChangedAds()
    {
        PlayerPrefs.SetInt("Ads", adsToggle.isOn ? 1 : 0);
    }

    public void OnValueChangedBlood()
    {
        PlayerPrefs.SetInt("Blood", bloodToggle.isOn ? 1 : 0);
    }
}
