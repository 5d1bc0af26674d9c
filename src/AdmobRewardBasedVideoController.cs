/*
 * Wraps the shared RewardBasedVideoAd instance. Init reads the rewarded ad unit id from
 * ConfigController, subscribes the handlers below to the ad's events and starts the first load. It
 * must run before ShowRewardBasedVideo or RequestRewardBasedVideo, because rewardBasedVideo stays
 * null until then. Closing an ad starts the next load so one is ready later. Only the reward event
 * affects the game, by notifying GameManager; the other handlers only log.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdmobRewardBasedVideoController {
    public RewardBasedVideoAd rewardBasedVideo;

    private string rewardBasedVideoAdId = string.Empty;

    public void Init () {
        rewardBasedVideoAdId = ConfigController.Config.admob.androidRewarded;
        InitRewardedVideo ();
        RequestRewardBasedVideo ();
    }

    private void InitRewardedVideo () {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }

    public void RequestRewardBasedVideo () {
        AdRequest request = new AdRequest.Builder ().Build ();
        // The ad unit id is passed with every load rather than being bound to the instance.
        rewardBasedVideo.LoadAd (request, rewardBasedVideoAdId);
    }

    public void ShowRewardBasedVideo () {
        if (rewardBasedVideo.IsLoaded ()) {
            rewardBasedVideo.Show ();
        }
        else {
            // Nothing is queued for display: this only starts a load, so the caller has to ask
            // again once it has finished.
            RequestRewardBasedVideo ();
            MonoBehaviour.print ("Reward based video ad is not ready yet");
        }
    }

    public void HandleRewardBasedVideoLoaded (object sender, EventArgs args) {
        MonoBehaviour.print ("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad (object sender, AdFailedToLoadEventArgs args) {
        MonoBehaviour.print ("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened (object sender, EventArgs args) {
        MonoBehaviour.print ("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted (object sender, EventArgs args) {
        MonoBehaviour.print ("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed (object sender, EventArgs args) {
        // Reloads after every close, rewarded or not, since a shown ad cannot be shown again.
        RequestRewardBasedVideo ();
        MonoBehaviour.print ("HandleRewardBasedVideoClosed event received");
    }

    /// <summary>
    /// Type and Amount are only logged; the game's response is the same whatever they contain.
    /// </summary>
    public void HandleRewardBasedVideoRewarded (object sender, Reward args) {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print ("HandleRewardBasedVideoRewarded event received for " + amount.ToString () + " " + type);

        // A reward that arrives while no GameManager exists is dropped.
        if (GameManager.Instance != null) {
            GameManager.Instance.OnWatchedVideo ();
        }
    }

    public void HandleRewardBasedVideoLeftApplication (object sender, EventArgs args) {
        MonoBehaviour.print ("HandleRewardBasedVideoLeftApplication event received");
    }
}
