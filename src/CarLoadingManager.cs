using GarnoNo;

public class CarLoadingManager : LoadingManager
{
    public new static CarLoadingManager Instance
    {
        get { return LoadingManager.Instance as CarLoadingManager; }
    }

    /// <summary>
    /// True from launch until the daily rewards have been checked once.
    /// </summary>
    public bool IsInitialLoad { get; set; } = true;
}
