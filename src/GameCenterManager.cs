/*
 * Signs the local player in to Google Play Games and posts scores to a leaderboard. Init
 * configures and activates the platform before authenticating, so that Social calls go through it.
 * The asynchronous sign-in callback sets IsLoginSuccessful, and PostScoreOnLeaderBoard checks that
 * flag before posting.
 */
using UnityEngine;
using GarnoNo;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameCenterManager : MonoSingleton<GameCenterManager>
{

    public bool IsLoginSuccessful { get; set; }
    private string LeaderboardId;

    public override void Init()
    {
        base.Init();
        PlayGamesPlatform.InitializeInstance(ClientConfiguration);
        PlayGamesPlatform.Activate();
        AuthenticateUser();
    }

    private void HandleSignInResult(bool success)
    {
        IsLoginSuccessful = success;
    }

    void AuthenticateUser()
    {
        Social.localUser.Authenticate(HandleSignInResult);
    }

    public void PostScoreOnLeaderBoard(int myScore)
    {
        // A score reported before the sign-in callback has run, or after a failed sign-in, is
        // dropped without any result.
        if (IsLoginSuccessful)
            Social.ReportScore(myScore, LeaderboardId, null);
    }

    public void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    static readonly PlayGamesClientConfiguration ClientConfiguration = new PlayGamesClientConfiguration.Builder().
    Build();
}
