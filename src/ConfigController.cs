/*
 * Keeps ad unit IDs, ad timing values and store IDs in serializable classes edited in the
 * Inspector. It exposes the scene's ConfigController through a static instance, so other code can
 * read the settings through ConfigController.Config.
 */
using UnityEngine;
[System.Serializable]
public class GameConfig
{

    public Admob admob;

    [Header("")]
    public int adPeriod;
    public int rewardedVideoPeriod;
    public int rewardedVideoAmount;
    public string androidPackageID;
    public string iosAppID;
    public string facebookPageID;
}
[System.Serializable]
public class Admob
{

    [Header("Interstitial")]
    public string androidInterstitial;
    public string iosInterstitial;
    [Header("Banner")]
    public string androidBanner;
    public string iosBanner;
    [Header("RewardedVideo")]
    public string androidRewarded;
    public string iosRewarded;
}

public class ConfigController : MonoBehaviour
{

    public GameConfig config;
    public static ConfigController instance;
    /// <summary>
    /// Reads through the instance set in Awake, so using it before any ConfigController has awoken
    /// throws a NullReferenceException. With several controllers, the last one to wake wins.
    /// </summary>
    public static GameConfig Config
    {
        get { return instance.config; }
    }
    void Awake()
    {
        instance = this;
    }
}
