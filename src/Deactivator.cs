/*
 * Shows this object for lifeTime seconds and hides the HUD crosshair while it is up, except in the
 * main menu. When it closes with a trigger set, the trigger's name is saved, and half a second
 * later either an interstitial ad is shown or the Canvas child with that name is activated.
 * Without a trigger, the crosshair comes back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Deactivator : MonoBehaviour {

    public float lifeTime;
    public GameObject trigger;

    private void Deactivate()
    {
        gameObject.SetActive(false);

        if (trigger)
        {
            // The name is passed through PlayerPrefs rather than a field, and ProcessInterstitial
            // reads it back from there.
            PlayerPrefs.SetString("DeactivatorTrigger", trigger.name);
            Invoke("ProcessInterstitial", 0.5f);
        }
        else
        {
            if (SceneManager.GetActiveScene().name != "MainMenu")
            {
                ScreenManager.GetChild("HudPanel", "Crosshair").SetActive(true);
            }
        }
    }

    public void Activate()
    {
        if (SceneManager.GetActiveScene().name != "MainMenu")
        {
            ScreenManager.GetChild("HudPanel", "Crosshair").SetActive(false);
        }

        gameObject.SetActive(true);

        Invoke("Deactivate", lifeTime);
    }

    void ProcessInterstitial()
    {
        // An ad is tried when ads were not bought off or the Ads flag is 1. ReturnCode 1 is saved
        // just before showing it.
        if (PlayerPrefs.GetInt("no_ads") == 0 || PlayerPrefs.GetInt("Ads") == 1)
        {
            if (AdsIntegration.Instance.IsInterstitialLoaded())
            {
                PlayerPrefs.SetInt("ReturnCode", 1);
                AdsIntegration.Instance.ShowInterstitial();
            }
            else
            {
                // With no interstitial loaded, the saved trigger screen is opened directly
                // instead.
                ScreenManager.SetActive("Canvas", PlayerPrefs.GetString("DeactivatorTrigger"));
            }
        }
        else
        {
            ScreenManager.SetActive("Canvas", PlayerPrefs.GetString("DeactivatorTrigger"));
        }
    }
}
