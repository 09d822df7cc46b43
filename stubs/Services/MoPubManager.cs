// Stand-in for the MoPub SDK's MoPubManager: the rewarded-video events the game listens to; no ad plays, so nothing raises them.
using System;

#pragma warning disable CS0067
public class MoPubManager
{
    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;
}
