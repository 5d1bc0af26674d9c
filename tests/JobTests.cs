/*
 * Runs the built game as a separate dotnet process for each test, typing commands into its
 * standard input and checking the printed screens, each of which starts with "== ". Start fixes
 * the random seed and gives each run a fresh prefs file unless a test passes one, so tests that
 * share a prefs file check what lasts from one launch to the next. Last, Rows and splitting on "==
 * " pick the screens and figure rows out of that text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Each job from the start (example/), in a process of its own, as a player types it.
public class JobTests
{
    /// <summary>
    /// Command script that ends the game; the tests expect the gameover screen after it, with a
    /// best score of 1.
    /// </summary>
    static readonly string GameOver = "play\nshoot 1 0\nhit 0\nout\n" + Turns(7);

    static string Turns(int count)
    {
        // Each turn is a shot followed by out, so Turns(2) gives "shoot 1 0\nout\nshoot 1
        // 0\nout\n".
        return string.Concat(Enumerable.Repeat("shoot 1 0\nout\n", count));
    }

    static string NewPrefs()
    {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    }

    static string Start(string commands, string prefs = null)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", $"example.dll --seed 1 --prefs {prefs ?? NewPrefs()}")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        using Process process = Process.Start(info);
        // Closing input after writing everything ends the script for the game; reading all output
        // before WaitForExit keeps the child from blocking on a full output pipe.
        process.StandardInput.Write(commands);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    static string Last(string output)
    {
        // Runs from the last "== " header to the end, which is the final screen; output with no
        // header makes LastIndexOf give -1 and Substring throw.
        return output.Substring(output.LastIndexOf("== "));
    }

    static int[] Rows(string screen)
    {
        // Row numbers of the "figure N: row R" lines, in the order they are printed.
        return Regex.Matches(screen, @"figure \d+: row (\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void LaunchSignsInLoadsAdsAndShowsHomeWithThreeRows()
    {
        string prefs = NewPrefs();
        File.WriteAllText(prefs, "BestScore=7\n");
        string output = Start("", prefs);
        Assert.Contains("Sign-in asked: signed in", output);
        Assert.Contains("Banner loaded: banner-unit", output);
        Assert.Contains("Interstitial loaded: interstitial-unit", output);
        Assert.Contains("Rewarded video loaded: rewarded-unit", output);
        Assert.Contains("shown: home\n", output);
        Assert.Contains("texts: 0 | BEST:7 | 1x", output);
        Assert.Equal(new[] { 2, 1, 0 }, Rows(output).Distinct());
        Assert.Contains("figure 0: row 2 Circle weight 1 x -0.43 color #ff3b3b", output);
    }

    [Fact]
    public void PlayShowsTheTutorialOnTheFirstLaunchOnly()
    {
        string prefs = NewPrefs();
        // screens[0] is whatever precedes the first header; the second Start reuses the same
        // prefs, so no tutorial appears.
        string[] screens = Start("play\nshoot 1 0\n", prefs).Split("== ");
        Assert.Contains("shown: tutorial1\n", screens[2]);
        Assert.Contains("shown: tutorial2\n", screens[3]);
        Assert.Contains("shown: \n", screens[4]);
        Assert.Contains("shown: \n", Last(Start("play\n", prefs)));
    }

    [Fact]
    public void AimingTurnsTheLineAndTheReleaseShootsAlongIt()
    {
        // The first shot only goes through the tutorial, so screens 3 and 4 show no aim and no
        // ball; the second shot's aim and release are screens 5 and 6.
        string[] screens = Start("play\nshoot 2.5 4.8\nshoot 1 0\n").Split("== ");
        Assert.DoesNotContain("aim", screens[3]);
        Assert.DoesNotContain("ball 0", screens[4]);
        Assert.Contains("aim: 12.5 degrees", screens[5]);
        Assert.Contains("ball 0: at (0.00, 4.50) mass 1 velocity (0.22, -0.98)", screens[6]);
    }

    [Fact]
    public void HitsTakeWeightAndABallFigureGivesABall()
    {
        string screen = Last(Start("play\n" + Turns(4) + "shoot 1 0\nhit 9\n"));
        Assert.Contains("figure 9: row 2 Triangle weight 1", screen);
        Assert.Contains("mass 200", screen);
        screen = Last(Start("play\n" + Turns(4) + "shoot 1 0\nhit 0\nhit 14\n"));
        Assert.Contains("texts: 2 | BEST:0 | 2x", screen);
        Assert.DoesNotContain("Ball", screen);
        Assert.Contains("ball 1: at (-0.49, -4.00) mass 1", screen);
    }

    [Fact]
    public void WhenTheLastBallIsGoneEveryFigureRisesAndANewRowComes()
    {
        string output = Start("play\nshoot 1 0\nout\n");
        // Every figure rises one row, so {2,1,1,1,0,0} becomes {3,2,2,2,1,1}, and three figures
        // fill the new row 0.
        Assert.Equal(new[] { 2, 1, 1, 1, 0, 0 }, Rows(output.Split("== ")[4]));
        Assert.Equal(new[] { 3, 2, 2, 2, 1, 1, 0, 0, 0 }, Rows(Last(output)));
        Assert.Contains("== state GamersTurn", Last(output));
    }

    [Fact]
    public void AFigurePastTheTopEndsTheGame()
    {
        string prefs = NewPrefs();
        // The prefs file is read afterwards to check that the best score was written to it.
        string output = Start(GameOver + "leaderboard\n", prefs);
        Assert.Contains("== state Busy, time scale 0\nshown: gameover", Last(output));
        Assert.Contains("game over texts: 1 | BEST:1", Last(output));
        Assert.Contains("Interstitial shown: interstitial-unit", output);
        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: best 1", output);
        Assert.Contains("BestScore=1", File.ReadAllText(prefs));
    }

    [Fact]
    public void TheRewardedVideoClearsTheUpperRowsAndPlayGoesOn()
    {
        string output = Start(GameOver + "video\nshoot 1 0\n");
        string over = output.Split("== ").Last(s => s.Contains("shown: gameover"));
        // Figures above row 2 at game over are the ones the video clears, and each adds one to the
        // score, so 3 such figures mean "texts: 4".
        int cleared = Rows(over).Count(row => row > 2);
        Assert.Contains("HandleRewardBasedVideoRewarded event received", output);
        Assert.Contains("texts: " + (1 + cleared) + " |", Last(output));
        Assert.DoesNotContain(Rows(Last(output)), row => row > 3);
        Assert.Contains("ball 0", Last(output));
    }

    [Fact]
    public void RestartBeginsAFreshGameAndKeepsTheBest()
    {
        string screen = Last(Start(GameOver + "restart\n"));
        Assert.Contains("== state Busy, time scale 1\nshown: home\n", screen);
        Assert.Contains("texts: 0 | BEST:1 | 1x", screen);
        Assert.Equal(new[] { 2, 1, 0 }, Rows(screen).Distinct());
    }

    [Fact]
    public void PauseStopsAndRestartsTime()
    {
        // Pause on the home screen leaves time running (screen 2); during play, the first pause
        // stops time and the second resumes at tutorial1.
        string[] screens = Start("pause\nplay\npause\npause\n").Split("== ");
        Assert.Contains("time scale 1\nshown: home\n", screens[2]);
        Assert.Contains("time scale 0\nshown: pause", screens[4]);
        Assert.Contains("time scale 1\nshown: tutorial1\n", screens[5]);
    }

    [Fact]
    public void SoundTogglesAndLastsToTheNextStart()
    {
        string prefs = NewPrefs();
        Assert.Contains("sound button: muted", Last(Start("sound\n", prefs)));
        Assert.Contains("sound button: muted", Last(Start("", prefs)));
        Assert.Contains("sound button: unmuted", Last(Start("sound\n", prefs)));
    }

    [Fact]
    public void TheLeaderboardShowsWhenSignedIn()
    {
        Assert.Contains("Leaderboard shown", Start("leaderboard\n"));
    }

    [Fact]
    public void TheRateDialogOpensAfterTenMinutesAndNeverAgainOnceRated()
    {
        string prefs = NewPrefs();
        // Waiting 599 s shows no dialog, and 2 more (601 s in all) open it; rating 3 then closes
        // it without opening the store, and a later launch with these prefs never shows it.
        string[] screens = Start("wait 599\nwait 2\nstars 3\nrate\n", prefs).Split("== ");
        Assert.DoesNotContain("rate dialog", screens[2]);
        Assert.Contains("rate dialog: stars 0, rate button hidden", screens[3]);
        Assert.Contains("rate dialog: stars 3, rate button shown", screens[4]);
        Assert.DoesNotContain("rate dialog", screens[5]);
        Assert.DoesNotContain("OpenURL", screens[5]);
        Assert.DoesNotContain("rate dialog", Start("wait 610\n", prefs));
    }

    [Fact]
    public void RatingFourOrFiveOpensTheStorePage()
    {
        Assert.Contains("OpenURL http://play.google.com/store/apps/details?id=com.example.figureballs", Start("wait 601\nstars 4\nrate\n"));
    }
}
