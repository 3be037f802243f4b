// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api). Not Google's code; only the members the game calls.
// No ad service: an ad loads at once (an empty ad unit id fails to load), a banner prints when shown or hidden, and an
// interstitial that is shown opens and closes at once; a destroyed ad prints so.
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    // What the two kinds of ad share (not a type of the real plugin).
    public abstract class AdView
    {
        protected readonly string adUnitId;
        protected bool loaded;

        public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        protected AdView(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            if (string.IsNullOrEmpty(adUnitId))
            {
                if (AdFailedToLoad != null) AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
                return;
            }
            loaded = true;
            if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
            Console.WriteLine((this is BannerView ? "Banner" : "Interstitial") + " destroyed: " + adUnitId);
        }

        protected void OpenAndClose()
        {
            loaded = false;
            foreach (EventHandler<EventArgs> handler in new[] { AdOpened, AdClosing, AdClosed })
                if (handler != null) handler(this, EventArgs.Empty);
        }
    }

    public class BannerView : AdView
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId) { }
        public void Show() { Console.WriteLine("Banner shown: " + adUnitId); }
        public void Hide() { Console.WriteLine("Banner hidden: " + adUnitId); }
    }

    public class InterstitialAd : AdView
    {
        public InterstitialAd(string adUnitId) : base(adUnitId) { }
        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            Console.WriteLine("Interstitial shown: " + adUnitId);
            OpenAndClose();
        }
    }
}
