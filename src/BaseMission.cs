using GarnoNo;
using UnityEngine;

/// <summary>
/// Base Mission ScriptableObject that defines 1 mission
/// </summary>
public class BaseMission : ScriptableObject
{
    // ========================== Static Data ==========================
    /// <summary>
    /// Name of the mission <example>Score x Points</example>
    /// </summary>
    public string Name;

    /// <summary>
    /// Description of the mission <example>Score Points in a single game</example>
    /// </summary>
    public string Description;

    /// <summary>
    /// Type of mission, used for classification purposes
    /// </summary>
    public MissionsType Type;

    /// <summary>
    /// Whether value of the mission should be saved. If a mission is persistant, 
    /// it won't reset on the start of a new game
    /// </summary>
    public bool IsPersistent;

    /// <summary>
    /// Whether or not new values passed to the mission should be added to the existing
    /// value or replace it
    /// </summary>
    public bool IsAdditive;

    /// <summary>
    /// Value required to complete the mission
    /// </summary>
    public int Target;

    /// <summary>
    /// Key name for the save file
    /// </summary>
    public string SaveKey;

    /// <summary>
    /// Amount of currencty awarded for the mission
    /// </summary>
    public int Reward;

    // ========================== Properties ==========================
    /// <summary>
    /// Current calculated price for the mission skip
    /// </summary>
    public int SkipPrice
    {
        get
        {
            return MissionsManager.Instance.CurrentSkipPrice;
        }
    }

    private bool isCurrentValueLoaded;
    private int currentValue;

    /// <summary>
    /// Current value of the mission, which state being synced in the save file,
    /// if the mission is persistent
    /// </summary>
    public int CurrentValue
    {
        get
        {
            if (IsPersistent && !isCurrentValueLoaded)
            {
                isCurrentValueLoaded = true;
                currentValue = PlayerPrefs.GetInt(SaveKey, 0);
            }
            return currentValue;
        }
        protected set
        {
            currentValue = value;
            if (IsPersistent)
            {
                PlayerPrefs.SetInt(SaveKey, value);
            }
        }
    }

    private bool isCompletedLoaded;
    private bool isCompleted;

    /// <summary>
    /// Whether or not player has completed the mission
    /// </summary>
    public bool IsCompleted
    {
        get
        {
            if (!isCompletedLoaded)
            {
                isCompletedLoaded = true;
                isCompleted = PlayerPrefs.GetInt(string.Format("{0}Completed", SaveKey), 0) == 1;
            }
            return isCompleted;
        }
        private set
        {
            isCompleted = value;
            PlayerPrefs.SetInt(string.Format("{0}Completed", SaveKey), value ? 1 : 0);
        }
    }

    private bool isSkippedLoaded;
    private bool isSkipped;

    /// <summary>
    /// Whether or not player has skipped the mission
    /// </summary>
    public bool IsSkipped
    {
        get
        {
            if (!isSkippedLoaded)
            {
                isSkippedLoaded = true;
                isSkipped = PlayerPrefs.GetInt(string.Format("{0}Skipped", SaveKey), 0) == 1;
            }
            return isSkipped;
        }
        private set
        {
            isSkipped = value;
            PlayerPrefs.SetInt(string.Format("{0}Skipped", SaveKey), value ? 1 : 0);
        }
    }

    private bool isClaimedLoaded;
    private bool isClaimed;

    /// <summary>
    /// Whether or not player has claimed reward from the mission
    /// </summary>
    public bool IsClaimed
    {
        get
        {
            if (!isClaimedLoaded)
            {
                isClaimedLoaded = true;
                isClaimed = PlayerPrefs.GetInt(string.Format("{0}Claimed", SaveKey), 0) == 1;
            }
            return isClaimed;
        }
        private set
        {
            isClaimed = value;
            PlayerPrefs.SetInt(string.Format("{0}Claimed", SaveKey), value ? 1 : 0);
        }
    }

    // ========================== Methods ==========================
    /// <summary>
    /// Sets the mission state to default, also checks whether mission is marked as completed
    /// </summary>
    public void Initialize()
    {
        if (!IsPersistent)
        {
            CurrentValue = 0;
        }

        if (IsCompleted)
        {
            CurrentValue = Target;
        }
    }

    /// <summary>
    /// Enters new value, adding or replacing it, depending on the mission data
    /// </summary>
    /// <param name="value">Value that should be entered</param>
    public virtual void EnterValue(int value)
    {
        if (IsAdditive)
        {
            // Additive missions add to the total, e.g. 3 then 4 gives 7; others keep only the last
            // value.
            CurrentValue += value;
        }
        else
        {
            CurrentValue = value;
        }
    }

    /// <summary>
    /// Does mission skip logic
    /// </summary>
    public void SkipMission()
    {
        // The skip flag is only set if the currency was actually spent.
        if (GameManager.Instance.SpendCurrency(SkipPrice))
        {
            IsSkipped = true;
        }
    }

    /// <summary>
    /// Completes the mission
    /// </summary>
    public void CompleteMission()
    {
        if (!IsCompleted)
        {
            IsCompleted = true;
        }
    }

    /// <summary>
    /// Does reward claim logic
    /// </summary>
    public void ClaimReward()
    {
        IsClaimed = true;
    }

    /// <summary>
    /// Checks whether the mission is complete or not
    /// </summary>
    public virtual bool CompletionCheck()
    {
        return CurrentValue >= Target;
    }

    public override string ToString()
    {
        return Name;
    }
}
