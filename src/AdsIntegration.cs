/*
 * Wraps the Google Mobile Ads banner and interstitial in a MonoBehaviour that other scripts reach
 * through Instance. The banner is built and requested on the first ShowBanner only. An
 * interstitial must be requested with LoadInterstitial before ShowInterstitial, and its close is
 * passed on to AdCompleted listeners through HandleInterstitialClosed.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

/// <summary>
/// Keeps one instance across scenes and drives the banner and the interstitial; AdCompleted is raised when a shown
/// interstitial closes.
/// </summary>
public class AdsIntegration : MonoBehaviour
{
    public static AdsIntegration Instance = null;

    public string bannerId;
    public string interstitialId;

    private BannerView bannerView;
    private InterstitialAd interstitial;

    public event AdCompletionEventHandler AdCompleted;

    void Awake()
    {
        if (Instance != null)
        {
            // A later copy, such as one in a scene that is loaded again, removes itself, so
            // Instance keeps the first object and the ads it already loaded.
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void ShowBanner()
    {
        if (bannerView == null)
        {
            // Only the first call creates and loads the banner; later calls show the same one
            // again.
            bannerView = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
            bannerView.LoadAd(new AdRequest.Builder().Build());
        }
        bannerView.Show();
    }

    public void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    public void LoadInterstitial()
    {
        // Each call replaces the previous interstitial with a new one, so IsInterstitialLoaded
        // reports on the newest request.
        interstitial = new InterstitialAd(interstitialId);
        interstitial.AdClosed += HandleInterstitialClosed;
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public bool IsInterstitialLoaded()
    {
        return interstitial != null && interstitial.IsLoaded();
    }

    public void ShowInterstitial()
    {
        interstitial.Show();
    }

    void HandleInterstitialClosed(object sender, EventArgs args)
    {
        if (AdCompleted != null)
        {
            AdCompleted(this, EventArgs.Empty);
        }
    }
}
