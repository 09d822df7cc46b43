using System;
using UnityEngine;

public enum CarUnlockType
{
    Free, // owned from the start
    WithRubies,
    VideoWatch,
    DailyReward,
    LikeSocial
}

/// <summary>
/// One car of the market. Progress is kept in PlayerPrefs under the car's Key, so Keys must be
/// unique and stay the same between versions.
/// </summary>
[Serializable]
public class CarSetup
{
    public int Id;
    public string Key;
    public Sprite Image;
    public CarUnlockType UnlockType;
    public int ValueToUnlock;

    public int AccumulatedValue
    {
        get { return PlayerPrefs.GetInt(Key + "AccumulatedValue", 0); }
        set { PlayerPrefs.SetInt(Key + "AccumulatedValue", value); }
    }

    /// <summary>
    /// A free car is always unlocked, a daily-reward car once enough cars have been claimed, any
    /// other once it was unlocked in the market.
    /// </summary>
    public bool IsUnlocked
    {
        get
        {
            return UnlockType == CarUnlockType.Free ||
                   (UnlockType == CarUnlockType.DailyReward && DailyRewardsManager.Instance.ClaimedCars >= ValueToUnlock) ||
                   PlayerPrefs.GetInt(Key + "IsUnlocked", 0) == 1;
        }
        set { PlayerPrefs.SetInt(Key + "IsUnlocked", value ? 1 : 0); }
    }
}
