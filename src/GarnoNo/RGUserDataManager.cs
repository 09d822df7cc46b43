/*
 * Keeps the player's new-user flag, high score, currency, experience and last rank in PlayerPrefs.
 * Init decides whether this is a first run and loads currency. Start loads the high score, and
 * AddNewScore saves a score only when it is not lower than the current one. Experience and rank
 * are not cached and are read and written in PlayerPrefs directly.
 */
using UnityEngine;

namespace GarnoNo
{
    public class RGUserDataManager : MonoSingleton<RGUserDataManager>
    {
        protected static readonly string NewUserKey = "IsNewUser";
        protected static readonly string HighScoreKey = "HighScore";
        protected static readonly string ExpPointKey = "ExpPoint";
        protected static readonly string LastRankKey = "LastRank";
        protected static readonly string CurrencyKey = "CurrencyKey";

        private bool isNewUser;
        public int PointPerLevel;
        public float DefaultHighscore;

        public bool IsNewUser {
            get
            {
                return isNewUser;
            }
            set
            {
                isNewUser = value;
            }
        }

        private float highScore;
        public float HighScore {
            get
            {
                return highScore;
            }
            private set
            {
                highScore = value;
            }
        }


        private int currency;
        public int Currency {
            get
            {
                return currency;
            }
            set
            {
                currency = value;
                // Every assignment is stored in PlayerPrefs at once, including the load in Init.
                PlayerPrefs.SetInt(CurrencyKey, currency);
            }
        }

        public override void Init()
        {
            base.Init();
            // A missing key reads as 0 and marks a new user. Writing 1 straight afterwards means
            // only the first run sees true, unless SetNewUser(true) writes 0 back.
            IsNewUser = PlayerPrefs.GetInt(NewUserKey, 0) == 0;
            PlayerPrefs.SetInt(NewUserKey, 1);
            Currency = PlayerPrefs.GetInt(CurrencyKey, 0);
        }

        public static void SetNewUser(bool isNewUser)
        {
            PlayerPrefs.SetInt(NewUserKey, isNewUser ? 0 : 1);
            Instance.IsNewUser = isNewUser;
        }

        protected void Start()
        {
            // Until this runs, highScore is 0. DefaultHighscore applies only when no score has
            // ever been saved.
            HighScore = PlayerPrefs.GetFloat(HighScoreKey, DefaultHighscore);
        }

        public bool AddNewScore(float score)
        {
            // An equal score counts as new, so with 50 stored, a score of 50 returns true and
            // saves the same value again.
            if(highScore > score)
            {
                //not new score
                return false;
            }

            highScore = score;
            PlayerPrefs.SetFloat(HighScoreKey, highScore);
            return true;
        }

        public bool AddNewScore(int score)
        {
            return AddNewScore((float)score);
        }

        /// <summary>
        /// exp point 0 to 3
        /// difficulty max
        /// </summary>
        /// <param name="exp">Exp.</param>
        public void AddExpPoint(float exp)
        {
            float currentExpPoint = PlayerPrefs.GetFloat(ExpPointKey, 0);
            // The total is kept between 0 and 3. A stored 2.5 plus 1 saves 3, and a negative exp
            // can lower the total but not below 0.
            PlayerPrefs.SetFloat(ExpPointKey, Mathf.Clamp(currentExpPoint + exp, 0, 3));
        }

        public void SetLastRanking(int rank)
        {
            PlayerPrefs.SetInt(LastRankKey, rank);
        }

        public float GetDifficultyRate()
        {
            // An unset rank defaults to 10, and any rank is clamped to 1..10. InverseLerp(10, 1,
            // last) maps rank 10 to 0 and rank 1 to 1, so rank 4 gives (4 - 10) / (1 - 10) ≈
            // 0.667.
            int last = Mathf.Clamp(PlayerPrefs.GetInt(LastRankKey, 10), 1, 10);
            return Mathf.InverseLerp(10, 1, last);
        }

        public int GetLevelForPoint()
        {
            // Counts whole blocks of PointPerLevel in the high score, so 250 points at 100 per
            // level gives level 2.
            return Mathf.FloorToInt(highScore / PointPerLevel);
        }
    }
}
