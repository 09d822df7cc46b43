using System;
using System.Linq;
using GarnoNo;
using UnityEngine;

[Serializable]
public class ReorderableListCarSetup : ReorderableList<CarSetup> { }

/// <summary>
/// The game's own progress on top of RGUserDataManager: play counters and the cars.
/// </summary>
public class CarUserDataManager : RGUserDataManager
{
    protected static readonly string GameplayTimeKey = "GameplayTime";
    protected static readonly string PlayCounterKey = "PlayCounter";
    protected static readonly string InitialGameCountKey = "InitialGameCount";
    protected static readonly string SelectedCarIdKey = "SelectedCarId";

    public ReorderableListCarSetup carDetails;

    public new static CarUserDataManager Instance
    {
        get { return RGUserDataManager.Instance as CarUserDataManager; }
    }

    /// <summary>
    /// Whole seconds played in total.
    /// </summary>
    public int GameplayTime
    {
        get { return PlayerPrefs.GetInt(GameplayTimeKey, 0); }
        set { PlayerPrefs.SetInt(GameplayTimeKey, value); }
    }

    /// <summary>
    /// Games played since the ruby bonus was last shown.
    /// </summary>
    public int PlayCounter
    {
        get { return PlayerPrefs.GetInt(PlayCounterKey, 0); }
        set { PlayerPrefs.SetInt(PlayCounterKey, value); }
    }

    /// <summary>
    /// Games restarted while the player was a new user.
    /// </summary>
    public int InitialGameCount
    {
        get { return PlayerPrefs.GetInt(InitialGameCountKey, 0); }
        set { PlayerPrefs.SetInt(InitialGameCountKey, value); }
    }

    /// <summary>
    /// Until a car is picked, the free car is the selected one.
    /// </summary>
    public int SelectedCarId
    {
        get { return PlayerPrefs.GetInt(SelectedCarIdKey, carDetails.List.First(p => p.UnlockType == CarUnlockType.Free).Id); }
        set { PlayerPrefs.SetInt(SelectedCarIdKey, value); }
    }
}
