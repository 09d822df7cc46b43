/// <summary>
/// Mission used to compare values based on exact numbers.
/// <example>If the player must play EXACTLY 3 games</example>
/// </summary>
public class ExactValueMission : BaseMission
{
    /// <summary>
    /// Overshooting fails, e.g. target 3 with value 4 is not complete.
    /// </summary>
    public override bool CompletionCheck()
    {
        return CurrentValue == Target;
    }
}
