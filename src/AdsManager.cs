/*
 * Puts two ad networks behind AdsEnabled, which turns false once the no-ads purchase is owned.
 * AppLovin readiness is asked directly, while Chartboost's is tracked in chartboostCached by the
 * callbacks the constructor sets. Rewarded videos pay out through OnAdEvent.
 */
using Services;

/// <summary>
/// Fullscreen (interstitial) and rewarded video ads; a watched video runs Game.LastVideoAction once.
/// </summary>
public class AdsManager
{
	// Kept by ChartboostPlugin's two static callbacks.
	bool chartboostCached;

	public AdsManager()
	{
		AppLovinEventListener.OnAppLovinEventReceived += OnAdEvent;
		ChartboostPlugin.OnHasCachedFullscreenAd = () => chartboostCached = true;
		ChartboostPlugin.OnNotHasCachedFullscreenAd = () => chartboostCached = false;
	}

	public bool AdsEnabled
	{
		get { return !User.HasNoAdsIAP; }
	}

	public bool HasCachedFullscreenAd(eAdNetwork network = eAdNetwork.AppLovin)
	{
		if (!AdsEnabled)
			return false;
		if (network == eAdNetwork.AppLovin)
			return AdNetwork.IsInterstitialReady();
		if (ChartboostPlugin.instance != null)
			ChartboostPlugin.instance.CheckForCachedFullscreenAd();
		// Returns what the callbacks last set, so an answer that comes after the check above shows
		// up only on a later call.
		return chartboostCached;
	}

	public void ShowFullscreenAd(eAdNetwork network = eAdNetwork.AppLovin)
	{
		if (!AdsEnabled)
			return;
		if (network == eAdNetwork.AppLovin)
		{
			AdNetwork.ShowInterstitial();
		}
		else if (ChartboostPlugin.instance != null)
		{
			ChartboostPlugin.instance.ShowFullscreenAd();
			chartboostCached = false;
		}
	}

	public bool IsVideoAdAvailable()
	{
		return AdNetwork.videoReady;
	}

	public void ShowVideoAd()
	{
		AdNetwork.ShowRewardedVideo();
	}

	void OnAdEvent(string ev)
	{
		if (ev != "REWARDAPPROVED" || Game.LastVideoAction == null)
			return;
		System.Action action = Game.LastVideoAction;
		// Cleared before running, so a repeated approval event cannot run the same action twice.
		Game.LastVideoAction = null;
		action();
	}
}
