// Stand-in for the IronSource ad SDK: there is no ad network here. The host's `video yes|no` says
// whether a rewarded video is ready; showing one only prints that it is shown. It pays nothing.
public class IronSource
{
    public static readonly IronSource Agent = new IronSource();
    public bool videoReady;

    public bool isRewardedVideoAvailable() => videoReady;
    public void showRewardedVideo() => System.Console.WriteLine("IronSource: rewarded video shown");
}
