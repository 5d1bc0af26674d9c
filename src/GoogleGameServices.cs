/*
 * Signs the player in to Google Play Games and drives its leaderboard. The constructor activates
 * the platform and tries to sign in unless an earlier failure was recorded in PlayerPrefs. The
 * static LoggedIn flag, set by the sign-in callbacks, gates ReportScore and ShowLeaderboard.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

public class GoogleGameServices
{

    public GoogleGameServices()
    {
        PlayGamesPlatform.Activate();
        FirstLogin();
    }

    static bool LoggedIn = false;
    private void Authenticate()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            LoggedIn = success;
            if (!success)
            {
                PlayerPrefs.SetInt("declined_play_services", 1);
            }
        });
    }

    public void FirstLogin()
    {
        int declinedLogin = PlayerPrefs.GetInt("declined_play_services", 0);
        if (declinedLogin == 1)
        {
            return;
        }
        Authenticate();
    }
    public void RequestedLogin()
    {
        Authenticate();
    }

    public void ReportScore(int score)
    {

        if (!LoggedIn) { return; }
        string leaderboardID = "YOUR_LEADERBOARD_ID";
        Social.ReportScore(score, leaderboardID, (bool success) =>
        {
        });
    }

    public void ShowLeaderboard()
    {
        if (LoggedIn) {

            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();

        }
        else
        {
            // Signs in on demand; success shows the leaderboard and clears the declined flag, so
            // later launches try to sign in automatically again.
            Social.localUser.Authenticate((bool success) =>
            {
                LoggedIn = success;
                if (success)
                {
                    ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
                    PlayerPrefs.SetInt("declined_play_services", 0);
                }
            });
        }

    }
}
