// Stand-in for the ad network's Unity plug-in (GoogleMobileAds.Api). No network: a load with an ad
// unit id makes the ad ready, one without fails, and Show prints what a device would display.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    // The load and show that every kind of ad here shares.
    public class AdUnit
    {
        readonly string kind;
        protected string adUnitId;
        bool loaded;

        protected AdUnit(string kind, string adUnitId)
        {
            this.kind = kind;
            this.adUnitId = adUnitId;
        }

        // Returns the error, or null when the ad is ready.
        protected string Load()
        {
            loaded = !string.IsNullOrEmpty(adUnitId);
            string error = loaded ? null : "no ad unit id";
            Console.WriteLine(kind + (loaded ? " loaded: " + adUnitId : " failed to load: " + error));
            return error;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // Uses the ad up: it is not ready again until the next load.
        protected bool ShowAd()
        {
            if (loaded)
            {
                Console.WriteLine(kind + " shown: " + adUnitId);
            }
            bool shown = loaded;
            loaded = false;
            return shown;
        }

        public void Destroy()
        {
            loaded = false;
            Console.WriteLine(kind + " destroyed: " + adUnitId);
        }
    }

    public class BannerView : AdUnit
    {
        public BannerView(string adUnitId, AdSize size, AdPosition position) : base("Banner", adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Hide()
        {
            Console.WriteLine("Banner hidden: " + adUnitId);
        }
    }

    public class InterstitialAd : AdUnit
    {
        public InterstitialAd(string adUnitId) : base("Interstitial", adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            ShowAd();
        }
    }

    public class RewardBasedVideoAd : AdUnit
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        RewardBasedVideoAd() : base("Rewarded video", null)
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            string error = Load();
            if (error == null)
            {
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error });
            }
        }

        // The video plays to its end: opening, started, rewarded, closed.
        public void Show()
        {
            if (ShowAd())
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
