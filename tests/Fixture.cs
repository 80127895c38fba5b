using System.Reflection;
using Services;
using UnityEngine;
using Xunit;

// The game keeps static state (PlayerPrefs, User, the scene), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new player in the menu scene, with the store unpaid and a video ready.
/// </summary>
public abstract class SceneTest
{
	protected SceneTest()
	{
		Store.approvePurchases = false;
		AdNetwork.videoReady = true;
		Game.LastVideoAction = null;
		GameLogic.PossibleAdCount = 0;
		ResultsGUI.adcount = 0;
		// The top bar's tap cooldown is static and would outlive the previous test's clock.
		typeof(TopBarGUI).GetField("lastTapTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -10f);
		Play.Start();
	}

	protected static string Shown { get { return Play.Show(); } }

	/// <summary>The race scene, past the first-play control choice.</summary>
	protected static void Race()
	{
		Play.Scene("game");
		if (User.PlayCount == 0)
			Play.Tap("btn_selectControl");
	}
}
