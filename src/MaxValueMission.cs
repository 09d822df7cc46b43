using UnityEngine;

/// <summary>
/// Mission that applies only most max value,
/// Used to find best score values
/// </summary>
public class MaxValueMission : BaseMission
{
    /// <summary>
    /// Keeps the best value seen, e.g. entries 5, 9, 4 leave 9.
    /// </summary>
    public override void EnterValue(int value)
    {
        CurrentValue = Mathf.Max(CurrentValue, value);
    }
}
