using GoogleMobileAds.Api;
using System;
using UnityEngine;

/// <summary>
/// Requests a bottom banner and an interstitial on Awake, then shows the interstitial as soon as it
/// has loaded.
/// </summary>
public class MoodyGoogleAdmobScript : MonoBehaviour
{
    private BannerView bannerView;
    private InterstitialAd interstitial;

    /// <summary>
    /// Stays true while the interstitial still waits to be shown. It is cleared once the ad is
    /// shown or fails to load.
    /// </summary>
    private bool checkIntLoaded = true;

    public string Banner_Id = string.Empty;
    public string Interstitial_Id = string.Empty;

    private void Awake()
    {
        checkIntLoaded = true;
        RequestBanner();
        RequestInterstitial();
        // The banner is shown right after the request, whether or not it has loaded yet.
        this.bannerView.Show();

    }
    /// <summary>
    /// Awake creates both ad objects, so they exist here.
    /// </summary>
    private void OnDestroy()
    {
        this.bannerView.Destroy();
        this.interstitial.Destroy();
    }
    /// <summary>
    /// Polls every frame because loading is asynchronous. Polling ends after the first show or a
    /// load failure.
    /// </summary>
    private void Update()
    {
        if (checkIntLoaded)
        {
            ShowInterstitial();
        }
    }
    private void RequestBanner()
    {
        this.bannerView = new BannerView(Banner_Id, AdSize.Banner, AdPosition.Bottom);
        // Called when an ad request has successfully loaded.
        this.bannerView.AdLoaded += HandleAdLoaded;
        // Called when an ad request failed to load.
        this.bannerView.AdFailedToLoad += HandleAdFailedToLoad;
        // Called when an ad is clicked.
        this.bannerView.AdOpened += HandleAdOpened;
        // The closing handlers only log.
        this.bannerView.AdClosing += HandleAdClosing;
        this.bannerView.AdClosed += HandleAdClosed;
        // Called when the ad click caused the user to leave the application.
        this.bannerView.AdLeftApplication += HandleAdLeftApplication;

        // Load the banner with the request.
        this.bannerView.LoadAd(createAdRequest());
    }

    private void RequestInterstitial()
    {
        // Create an interstitial.
        this.interstitial = new InterstitialAd(Interstitial_Id);
        // Called when an ad request has successfully loaded.
        this.interstitial.AdLoaded += HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        this.interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
        // Called when an ad is shown.
        this.interstitial.AdOpened += HandleInterstitialOpened;
        this.interstitial.AdClosing += HandleInterstitialClosing;
        // Called when the ad is closed.
        this.interstitial.AdClosed += HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        this.interstitial.AdLeftApplication += HandleInterstitialLeftApplication;

        // Load the interstitial with the request.
        this.interstitial.LoadAd(createAdRequest());
    }

    private AdRequest createAdRequest()
    {
        // The simulator and the listed test device receive test ads for these requests.
        return new AdRequest.Builder()
            .AddTestDevice(AdRequest.TestDeviceSimulator)
            .AddTestDevice("TEST_DEVICE_ID")
            .Build();
    }

    /// <summary>
    /// Shows the interstitial at most once, because the flag is cleared after Show.
    /// </summary>
    private void ShowInterstitial()
    {

        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
            checkIntLoaded = false;
        }
        else
        {
            // Logs on every frame until the ad loads or fails.
            print("Interstitial is not ready yet.");
        }
    }

    #region Banner callback handlers

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received.");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    void HandleAdClosing(object sender, EventArgs args)
    {
        print("HandleAdClosing event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {

        print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    #endregion

    #region Interstitial callback handlers

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received.");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
        // Nothing will load now, so Update stops polling for it.
        checkIntLoaded = false;
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(object sender, EventArgs args)
    {
        print("HandleInterstitialClosing event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        print("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");
    }

    #endregion

}
