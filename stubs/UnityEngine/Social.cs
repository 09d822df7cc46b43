// Stand-in for Unity's UnityEngine.Social (and UnityEngine.SocialPlatforms.ILocalUser): a local player signs in; reported scores are kept per board and printed when the board is shown.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: local player signed in");
                callback(true);
            }
        }

        // Board id -> scores in the order reported; a null board id is kept under "".
        private static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            board = board ?? "";
            if (!scores.ContainsKey(board))
                scores[board] = new List<long>();
            scores[board].Add(score);
            Debug.Log("Social: score " + score + " reported to board '" + board + "'");
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social: leaderboard shown");
            foreach (var board in scores)
                Debug.Log("Social: board '" + board.Key + "': " + string.Join(", ", board.Value));
        }
    }
}
