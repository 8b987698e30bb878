using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Sets up Google Play Games, signs the player in and posts scores to the normal and rotate-mode
/// leaderboards.
/// </summary>
public class LeaderboardManager : MonoBehaviour
{
    public static LeaderboardManager instance;

    // Start is called before the first frame update
    void Start()
    {
        // The platform must be initialized and activated before Social calls, so Social.localUser
        // goes through Play Games.
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();

        Login();

        instance = this;
        DontDestroyOnLoad(this);
    }

    public void Login()
    {
        // Cleared before sign-in, probably because the sign-in dialog sends the app to the
        // background and back.
        AdsManager.instance.isOpenApp = false;
        // The callback only logs the result; posting scores does not check whether sign-in worked.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Login Success");
            }
            else
            {
                Debug.Log("Login Failed");
            }
        });
    }

    /// <summary>
    /// Collects the user ids from the loaded scores and asks for their profiles; the callback just
    /// logs rank and score values.
    /// </summary>
    internal void LoadUsersAndDisplay(ILeaderboard lb)
    {

        // Get the user ids of the leaderboard
        // Note:  all social functionality
        // must have the user ids as parameter.
        // To get the user name you must load the users.
        // This is a 2 step process since you must request the user id's first.

        Debug.Log(lb.maxRange);
        Debug.Log(lb.userScope + " " + lb.range + " ");
        List<string> userIds = new List<string>();
        foreach (IScore score in lb.scores)
        {
            userIds.Add(score.userID);
        }

        // load the profiles and display the leaderboard when 
        // they are avialable.
        Social.LoadUsers(userIds.ToArray(), (users) => {
            string status = "Leaderboard loading: " + lb.title +
                " count = " + lb.scores.Length;
            foreach (IScore score in lb.scores)
            {
                Debug.Log(score.value + " " + score.rank);
            }

            Debug.Log(status);
        });
    }

    public void ShowLeaderboard()
    {
        // Logged before the UI opens, so the event counts requests even if the UI fails to show.
        FirebaseLogEvent.CallFirebaseLogEvent("show_leaderboard");
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    public void PostScore(int score)
    {
        // The result is ignored, so failed submissions, for example when signed out, are dropped
        // silently.
        Social.ReportScore(score,"YOUR_LEADERBOARD_ID", (bool success) => {
        });
    }

    public void PostScoreRotateMode(int score)
    {
        Social.ReportScore(score, "YOUR_ROTATE_MODE_LEADERBOARD_ID", (bool success) => {
        });
    }

    private void Update()
    {

    }
}
