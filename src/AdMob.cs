/*
 * Loads a bottom banner and an interstitial as soon as it is constructed, using ad unit ids and a
 * minimum gap in seconds read from ConfigController. OnGameOver counts finished games and calls
 * ShowInterstitial once the count reaches nextInterval. ShowInterstitial does nothing if the last
 * show was under adPeriod seconds ago; otherwise it shows the ad if loaded and then replaces it
 * with a fresh load.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdMob {
    BannerView bannerView;
    private InterstitialAd interstitial;

    private int restartsSinceLastShow = 0;
    private int interstitialShownCount = 0;

    private string BannerId = string.Empty;
    private string InterstitialId = string.Empty;

    private int showInterstitialsEveryFixed = 1;
    private int showInterstitialsEveryMin = 1;
    private int showInterstitialsEveryMax = 1;
    private int nextInterval = 1;
    private int adPeriod = 45;
    /// <summary>
    /// Zero means no interstitial has been shown yet, which lets the first show bypass the time
    /// gap.
    /// </summary>
    private float LastTimeShown = 0;

    public AdMob () {
        BannerId = ConfigController.Config.admob.androidBanner;
        InterstitialId = ConfigController.Config.admob.androidInterstitial;
        adPeriod = ConfigController.Config.adPeriod;

        LoadBanner ();
        LoadInterstitial ();
    }

    public void OnGameOver () {
        restartsSinceLastShow++;
        if (restartsSinceLastShow % nextInterval == 0) {
            ShowInterstitial ();
            // The count restarts even when ShowInterstitial showed nothing, so the next attempt
            // again waits nextInterval games.
            restartsSinceLastShow = 0;

            if (showInterstitialsEveryFixed > 0) {
                nextInterval = showInterstitialsEveryFixed;
            }
            else {
                // Unity's integer Random.Range excludes the upper bound, so min 1 and max 3 yield
                // 1 or 2.
                nextInterval = Random.Range (showInterstitialsEveryMin, showInterstitialsEveryMax);
            }
        }
    }

    private void LoadBanner () {
        bannerView = new BannerView (BannerId, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder ().Build ();

        bannerView.LoadAd (request);
    }

    private void LoadInterstitial () {
        interstitial = new InterstitialAd (InterstitialId);
        AdRequest request = new AdRequest.Builder ().Build ();

        interstitial.LoadAd (request);
    }

    public void ShowInterstitial () {
        // With adPeriod 45 and a show at Time.time 100, a call at 130 returns here, skipping the
        // reload too.
        if (LastTimeShown > 0 && Time.time - LastTimeShown < adPeriod) {
            return;
        }

        if (interstitial.IsLoaded ()) {
            interstitialShownCount++;
            interstitial.Show ();
            LastTimeShown = Time.time;
        }

        // Starts a fresh load after every attempt, shown or not, so the next call has an ad to
        // show; the old ad is destroyed first.
        interstitial.Destroy ();
        LoadInterstitial ();
    }

    public int CountOfInterstitialShown () {
        return interstitialShownCount;
    }

    public void RemoveBanner () {
        if (bannerView != null) {
            bannerView.Hide ();
            bannerView.Destroy ();
        }
    }
}
