using UnityEngine;
using GarnoNo;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GameCenterManager : MonoSingleton<GameCenterManager>
{

    /// <summary>
    /// Set from HandleSignInResult; false until a sign-in result arrives.
    /// </summary>
    public bool IsLoginSuccessful { get; set; }
    private string LeaderboardId;

    public override void Init()
    {
    }

    private void HandleSignInResult(bool success)
    {
        IsLoginSuccessful = success;
    }

    void AuthenticateUser()
    {
    }

    public void PostScoreOnLeaderBoard(int myScore)
    {
    }

    public void ShowLeaderboard()
    {
    }

    /// <summary>
    /// Built once with the builder's default settings.
    /// </summary>
    static readonly PlayGamesClientConfiguration ClientConfiguration = new PlayGamesClientConfiguration.Builder().
    Build();
}
