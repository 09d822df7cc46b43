/*
 * Keeps the ordered mission list and the index of the active mission. The active mission is the
 * first one that is neither skipped nor completed, or -1 when none is left. EventReport sends a
 * value only to the active mission, and only when its type matches. CheckMissionCompleted,
 * MissionSkipped and MissionClaimed change mission state, then recompute the active index and
 * raise OnMissionsUpdate. Start initializes every mission before the first recompute.
 */
using System.Linq;
using GarnoNo;
using UnityEngine;
using UnityEngine.Events;

public enum MissionsType
{
    TotalPerfects,
    ConsecInitialPerfects,
    MaxConsecPerfectCount,
    TimesEnteredFever,
    RubiesCollected
}

[System.Serializable]
public class ReorderableListBaseMission : ReorderableList<BaseMission> { }

public class MissionsManager : MonoSingleton<MissionsManager>
{
    public UnityAction OnMissionsUpdate;

    public ReorderableListBaseMission Missions;
    
    /// <summary>
    /// The price grows linearly with the number of skipped missions: with a base of 10, an
    /// increment of 5 and two skipped missions, it is 20.
    /// </summary>
    public int CurrentSkipPrice => GameManager.Instance.GameSettings.BaseSkipPrice +
                                   GetSkippedMissionCount() *
                                   GameManager.Instance.GameSettings.IncrementalSkipPrice;

    private void Awake()
    {
        
    }

    private void Start()
    {
        foreach (BaseMission mission in Missions.List)
        {
            mission.Initialize();
        }
        
        UpdateMissions();
    }
    
    public int ActiveMission { get; private set; }

    public void EventReport(MissionsType type, int value)
    {
        // ActiveMission is -1 once every mission is skipped or completed, so this bounds check
        // silently drops any reports.
        if (Missions.List.Count > ActiveMission && ActiveMission >= 0)
        {
            BaseMission mission = Missions[ActiveMission];
            if (mission.Type == type)
            {
                mission.EnterValue(value);
            }
        }
    }

    public BaseMission GetCurrentActiveMission()
    {
        BaseMission mission = null;
        
        if (Missions.List.Count > ActiveMission && ActiveMission >= 0)
        {
            mission = Missions[ActiveMission];
        }

        return mission;
    }

    public void CheckMissionCompleted()
    {
        if (Missions.List.Count > ActiveMission && ActiveMission >= 0)
        {
            BaseMission mission = Missions[ActiveMission];

            if (mission.CompletionCheck())
            {
                mission.CompleteMission();
                UpdateMissions();
            }
        }
    }

    public bool IsActive(int index)
    {
        return ActiveMission == index;
    }

    /// <summary>
    /// The index comes from a mission row and is one-based, hence index - 1.
    /// </summary>
    public void MissionSkipped(int index)
    {
        Missions[index - 1].SkipMission();
        UpdateMissions();
    }

    public void MissionClaimed(int index,Transform rubyIcon)
    {
        BaseMission thisMission = Missions[index - 1];
        thisMission.ClaimReward();
        
        // The reward is added with an animation that starts from the row's ruby icon.
        GameManager.Instance.CurrencyPanel.AddValueWithAnimation(rubyIcon,thisMission.Reward,true);

        UpdateMissions();
    }

    private void UpdateMissions()
    {
        // Stays -1 if the loop finds no open mission, which is the value the bounds checks
        // elsewhere rely on.
        ActiveMission = -1;
        
        for (int i = 0; i < Missions.List.Count; i++)
        {
            BaseMission mission = Missions[i];

            if (!mission.IsSkipped && !mission.IsCompleted)
            {
                ActiveMission = i;
                break;
            }
        }

        // The delegate is null when nothing has subscribed, so it is only invoked when listeners
        // exist.
        if (OnMissionsUpdate != null)
        {
            OnMissionsUpdate();
        }
    }

    public int GetUnclaimedMissionCount()
    {
        return Missions.List.Count(p => p.IsCompleted && !p.IsClaimed);
    }

    public int GetSkippedMissionCount()
    {
        return Missions.List.Count(o => o.IsSkipped);
    }
}
