// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): prints its activation; sign-in and scores go through UnityEngine.Social.
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            Debug.Log("PlayGamesPlatform.InitializeInstance");
        }

        public static PlayGamesPlatform Activate()
        {
            Debug.Log("PlayGamesPlatform.Activate");
            return Instance;
        }
    }
}
