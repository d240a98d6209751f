// Stand-in for the IronSource ad SDK: there is no ad network here. The host's `video yes|no` says
// whether a rewarded video is ready; showing one only prints that it is shown, and the host's
// `video watched` says that the player watched the shown video to its end. It pays nothing itself.
using System;

public class IronSource
{
    public static readonly IronSource Agent = new IronSource();
    public bool videoReady;
    public bool videoShown;

    public bool isRewardedVideoAvailable() => videoReady;

    public void showRewardedVideo()
    {
        videoShown = true;
        Console.WriteLine("IronSource: rewarded video shown");
    }

    /// <summary>The shown video was watched to its end: the network reports the reward.</summary>
    public void VideoWatched()
    {
        if (!videoShown)
            return;
        videoShown = false;
        IronSourceEvents.RewardedVideoAdRewarded();
    }
}

public class IronSourcePlacement
{
}

public static class IronSourceEvents
{
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;

    internal static void RewardedVideoAdRewarded() => onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
}
