/*
 * Drives game classes directly on the in-process engine: each test builds objects, advances time
 * with Engine.Frame, captures console output, and sets LocalUser.signsIn to steer sign-in. Since
 * the scene outlives a test, some tests destroy what they built.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Nevalyashka's return, the own calls of AdMob and GoogleGameServices, and the rules that play rests
// on, in this process on the engine stand-in. The tests of this class run one at a time, as they
// share the engine.
public class RuleTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own new prefs file path and
    /// a time scale of 1.
    /// </summary>
    public RuleTests()
    {
        PlayerPrefs.file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        Time.timeScale = 1;
    }

    /// <summary>
    /// Restores the console in finally, so a throwing action still leaves output going to the real
    /// console.
    /// </summary>
    static string Output(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Each call adds another ConfigController object to the scene; rewarded defaults to a
    /// non-empty ad unit id.
    /// </summary>
    static void Config(int adPeriod, string rewarded = "rewarded")
    {
        new GameObject("ConfigController").AddComponent<ConfigController>().config = new GameConfig
        {
            admob = new Admob { androidBanner = "banner", androidInterstitial = "interstitial", androidRewarded = rewarded },
            adPeriod = adPeriod
        };
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    [Fact]
    public void NevalyashkaGoesBackToItsPlaceAndWithIgnoreTimescaleAlsoWhileTimeStops()
    {
        GameObject toy = new GameObject("Toy");
        toy.transform.position = new Vector3(1, 1);
        Rigidbody2D rb = toy.AddComponent<Rigidbody2D>();
        Nevalyashka nevalyashka = toy.AddComponent<Nevalyashka>();
        // One frame runs before the move, then 10 frames bring x from 3 back to 1 to three decimal
        // places; with time stopped, the toy stays at 3 until ignoreTimescale is set.
        Frames(1);
        rb.position = new Vector2(3, 1);
        Frames(10);
        Assert.Equal(1, rb.position.x, 3);

        Time.timeScale = 0;
        rb.position = new Vector2(3, 1);
        Frames(10);
        Assert.Equal(3, rb.position.x);
        nevalyashka.ignoreTimescale = true;
        Frames(10);
        Assert.Equal(1, rb.position.x, 3);
        // Destroy takes effect only at the end of a frame, so one more frame removes the toy
        // before another test runs.
        UnityEngine.Object.Destroy(toy);
        Frames(1);
    }

    [Fact]
    public void AdMobShowsAnInterstitialEveryGameOverAndRemovesTheBanner()
    {
        // An ad period of 0 lets two game overs in a row each show an interstitial.
        Config(0);
        AdMob ads = new AdMob();
        ads.OnGameOver();
        ads.OnGameOver();
        Assert.Equal(2, ads.CountOfInterstitialShown());
        string output = Output(ads.RemoveBanner);
        Assert.Contains("Banner hidden: banner", output);
        Assert.Contains("Banner destroyed: banner", output);
    }

    [Fact]
    public void AnInterstitialWaitsAdPeriodSecondsAfterTheLastOne()
    {
        Config(45);
        AdMob ads = new AdMob();
        Frames(1);
        ads.ShowInterstitial();
        // At 60 frames a second, 44 * 60 frames are 44 s, under the 45 s period; 60 more frames
        // reach 45 s and allow the second interstitial.
        Frames(44 * 60);
        ads.ShowInterstitial();
        Assert.Equal(1, ads.CountOfInterstitialShown());
        Frames(60);
        ads.ShowInterstitial();
        Assert.Equal(2, ads.CountOfInterstitialShown());
    }

    [Fact]
    public void ARewardedVideoWithoutAnAdUnitIdIsNeverReady()
    {
        // An empty rewarded id makes loading fail, so the show call only logs that the video is
        // not ready.
        Config(45, "");
        AdmobRewardBasedVideoController video = new AdmobRewardBasedVideoController();
        string output = Output(() =>
        {
            video.Init();
            video.ShowRewardBasedVideo();
        });
        Assert.Contains("HandleRewardBasedVideoFailedToLoad event received with message: no ad unit id", output);
        Assert.Contains("Reward based video ad is not ready yet", output);
        Assert.DoesNotContain("shown", output);
    }

    [Fact]
    public void RequestedLoginSignsInSoThatScoresAreReported()
    {
        LocalUser.signsIn = false;
        GoogleGameServices services = new GoogleGameServices();
        // While signed out, the score 900 is lost; after sign-in, 500 is reported, so the
        // leaderboard shows best 500, not 900.
        services.RequestedLogin();
        services.ReportScore(900);
        LocalUser.signsIn = true;
        services.RequestedLogin();
        services.ReportScore(500);
        Assert.Contains("best 500", Output(services.ShowLeaderboard));
    }

    [Fact]
    public void ADeclinedSignInIsSavedAndTheLeaderboardAsksAgain()
    {
        LocalUser.signsIn = false;
        GoogleGameServices services = new GoogleGameServices();
        services.RequestedLogin();
        // The decline is stored in prefs, so a new instance does not ask again; opening the
        // leaderboard does ask, and on success it clears the flag to 0.
        Assert.Equal(1, PlayerPrefs.GetInt("declined_play_services"));
        Assert.DoesNotContain("Sign-in asked", Output(() => new GoogleGameServices()));

        LocalUser.signsIn = true;
        string output = Output(services.ShowLeaderboard);
        Assert.Contains("Sign-in asked: signed in", output);
        Assert.Contains("Leaderboard shown", output);
        Assert.Equal(0, PlayerPrefs.GetInt("declined_play_services"));
    }

    [Fact]
    public void TheStarCountRoundsUpPastTwoThirdsOfAStar()
    {
        RateDialog dialog = new GameObject("RateDialog").AddComponent<RateDialog>();
        dialog.listStartGO = Enumerable.Range(0, 5).Select(i => new GameObject("Star")).ToArray();
        dialog.starsSlider = new GameObject("Slider").AddComponent<Slider>();
        dialog.rateButtonGO = new GameObject("RateButton");
        // A slider value of 0.06 shows no star, 0.07 shows one and 1 shows all five; the rate
        // button shows exactly when at least one star does.
        foreach ((float value, int stars) in new[] { (0.06f, 0), (0.07f, 1), (1f, 5) })
        {
            dialog.starsSlider.value = value;
            dialog.OnValueChangedStarsSlider();
            Assert.Equal(stars, dialog.listStartGO.Count(star => star.activeSelf));
            Assert.Equal(stars > 0, dialog.rateButtonGO.activeSelf);
        }
        UnityEngine.Object.Destroy(dialog.gameObject);
    }

    [Fact]
    public void GeneratedRowsRiseInWeightWithBigFiguresAndBallsEveryFiveToSevenRows()
    {
        UnityEngine.Random.InitState(1);
        // A prefab is outside the scene, so AddComponent calls no Awake on it; the private row
        // generator is then invoked by reflection with 60 and 1.
        GameManager gm = GameObject.Prefab("GameManager").AddComponent<GameManager>();
        gm.weightFigureCurrent = 3;
        typeof(GameManager).GetMethod("CalcNextNElements", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gm, new object[] { 60, 1 });

        FigureData[][] rows = gm.nextRawWithFigureDataList.Select(row => row.lineFigureData).ToArray();
        Assert.Equal(60, rows.Length);
        Assert.All(rows, row => Assert.InRange(row.Length, 1, 4));
        int[] ballRows = Enumerable.Range(0, 60).Where(i => rows[i][0].obstacleObjectType == ObstacleObjectType.Ball).ToArray();
        // A ball row is one whose first figure is a ball: the first is row 1 and each next one
        // comes 5 to 7 rows later, and a figure is a ball exactly when its weight is 0.
        Assert.Equal(1, ballRows[0]);
        Assert.All(ballRows.Zip(ballRows.Skip(1)), pair => Assert.InRange(pair.Second - pair.First, 5, 7));
        Assert.All(rows.SelectMany(row => row), f => Assert.Equal(f.obstacleObjectType == ObstacleObjectType.Ball, f.weight == 0));

        // weight starts at weightFigureCurrent and follows the circles, each equal to the last
        // circle's weight or one more (e.g. 3, 3, 4); any other non-ball figure must be 1 or 2
        // above it.
        int weight = 3, bigFigures = 0;
        foreach (FigureData f in rows.SelectMany(row => row))
        {
            if (f.obstacleObjectType == ObstacleObjectType.Circle)
            {
                Assert.InRange(f.weight, weight, weight + 1);
                weight = f.weight;
            }
            else if (f.obstacleObjectType != ObstacleObjectType.Ball)
            {
                Assert.InRange(f.weight - weight, 1, 2);
                bigFigures++;
            }
        }
        // Over 60 rows the weight must climb past 15, with more than five big figures.
        Assert.True(weight > 15);
        Assert.True(bigFigures > 5);
    }
}
