using UnityEngine;

public enum eAdNetwork { AppLovin, Chartboost }
public enum eLeaderboard { OneWayScore, OneWayDistance, TwoWayScore, TwoWayDistance }
public enum eAchievement { Reach1000Score, Reach3000Score, Reach9000Score, UpgradeBike, UpgradeBikeMax }

/// <summary>
/// Holds the services (store, ads, analytics, game services, platform core); they are made in the
/// first Awake and kept across scenes.
/// </summary>
public class PluginManager : MonoBehaviour
{
	public static PluginManager Instance;

	public static IAPManager iap;
	public static AdsManager ads;
	public static AnalyticsManager analytics;
	public static SocialManager social;
	public static ICoreAdapter core;

	void Awake()
	{
		Instance = this;
		if (core != null)
			return;

		core = new CoreAdapterEditor();
		analytics = new AnalyticsManager();
		social = new SocialManager();
		ads = new AdsManager();
		iap = new IAPManager();
	}
}
