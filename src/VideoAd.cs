/*
 * Runs the rewarded-video panel. It listens for the ad SDK's reward event only while enabled,
 * shows a video on click when one is ready, and on reward hides itself and grants 2000 cash.
 * RateUs opens the store page and grants 2000 cash straight away.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;



public enum RewardedVideoType
{

    Money,
    Special

}

public class VideoAd : MonoBehaviour
{

    [SerializeField]
    private Text m_Cash;

    /// <summary>
    /// Subscription follows the panel's active state. Hiding the panel on reward also unsubscribes
    /// it until it is shown again.
    /// </summary>
    private void OnEnable()
    {
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
    }

    private void OnDisable()
    {
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
    }

    public void OnMoneyPackClick()
    {
    }

    public void RateUs()
    {
        // The store page is built from the app's bundle identifier. The cash is granted right
        // after opening it, with no further check.
        Application.OpenURL("market://details?id=" + CRPC.SuperConfigurator.BUNDLE_IDENTIFIER);
        UIManager.Instance.RecieveCash(2000);
    }

    /// <summary>
    /// The reward is given when the ad network reports that the video was watched to its end.
    /// </summary>
    public void OnWatchVidoClick()
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            IronSource.Agent.showRewardedVideo();
        }
    }

    private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        // Each reward report grants a fixed 2000 cash, whatever the placement.
        OnVideoAdFinished(2000, RewardedVideoType.Money);
    }

    private void OnVideoAdFinished(int cash, RewardedVideoType rewardedVideoType)
    {
        // Only the Money type pays out and closes the panel. Other types do nothing here.
        if (rewardedVideoType == RewardedVideoType.Money)
        {
            gameObject.SetActive(false);
            UIManager.Instance.RecieveCash(cash);
        }
    }

}
