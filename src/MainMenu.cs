/*
 * Shows the banner and preloads an interstitial unless ads are off, and logs the "MainMenu" screen
 * when a Google Analytics instance exists.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    void Start()
    {
        // Ads are skipped only when "no_ads" is 1 and "Ads" is 0; "Ads" set to 1 shows them even
        // after the ad-free purchase.
        if (PlayerPrefs.GetInt("no_ads") == 0 || PlayerPrefs.GetInt("Ads") == 1)
        {
            AdsIntegration.Instance.ShowBanner();
            AdsIntegration.Instance.LoadInterstitial();
        }
        if (GoogleAnalyticsV3.instance)
        {
            GoogleAnalyticsV3.instance.LogScreen("MainMenu");           
        }
    }
}
