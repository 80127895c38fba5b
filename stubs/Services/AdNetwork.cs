// Stand-in for the phone ad network's SDK: an interstitial always ready, and a rewarded video that "plays" at once and reports to the listener object as the SDK would.
using UnityEngine;

namespace Services
{
	public static class AdNetwork
	{
		/// <summary>
		/// A test sets it false to have no video ready.
		/// </summary>
		public static bool videoReady = true;

		public static bool IsInterstitialReady()
		{
			return true;
		}

		public static void ShowInterstitial()
		{
			Debug.Log("AdNetwork: interstitial shown");
		}

		/// <summary>
		/// Sends "REWARDAPPROVED" (the video was watched) to the object named AppLovinEventListener.
		/// </summary>
		public static void ShowRewardedVideo()
		{
			if (!videoReady)
			{
				Debug.Log("AdNetwork: no video ready");
				return;
			}
			Debug.Log("AdNetwork: rewarded video watched");
			GameObject listener = GameObject.Find("AppLovinEventListener");
			if (listener != null)
				listener.SendMessage("onAppLovinEventReceived", "REWARDAPPROVED");
		}
	}
}
