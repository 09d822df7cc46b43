using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// One place to read frame time. The player's controls use the same time as the game.
    /// </summary>
    public static class TimeManager
    {
        public static float DeltaTime
        {
            get { return Time.deltaTime; }
        }

        public static float PlayerDeltaTime
        {
            get { return Time.deltaTime; }
        }
    }
}
